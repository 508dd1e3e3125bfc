#!/usr/bin/env bash
# Installs what the application needs on Debian 12 (run as root).
set -euo pipefail
apt-get update -qq
DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mono-fastcgi-server4 nginx-light postgresql libjs-jquery curl
