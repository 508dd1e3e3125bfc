#!/usr/bin/env bash
# Starts the application as scripts/start.sh does, then runs the tests against it.
set -euo pipefail
cd "$(dirname "$0")/.."
./scripts/start.sh
dotnet test tests/Seven.Integrations.Selraro.Tests -nologo
