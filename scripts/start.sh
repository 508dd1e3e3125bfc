#!/usr/bin/env bash
# Starts the application from a clean checkout: builds it, starts PostgreSQL (creating the seven
# database with the schema and the sample rows of stubs/ the first time), fastcgi-mono-server4 on
# the web root and nginx on 127.0.0.1:$SELRARO_PORT (8080 unless set).
set -euo pipefail
cd "$(dirname "$0")/.."
ROOT=$PWD
WEB=$ROOT/Seven.Integrations.Selraro/src/Seven/Integrations/Selraro
PORT=${SELRARO_PORT:-8080}
RUN=/tmp/selraro
mkdir -p $RUN

dotnet build Selraro.slnx -nologo -v q

pg_ctlcluster 15 main start 2>/dev/null || pg_ctlcluster 15 main status >/dev/null
if [ -z "$(runuser -u postgres -- psql -tAc "SELECT 1 FROM pg_database WHERE datname = 'seven'")" ]; then
    runuser -u postgres -- psql -q -c "CREATE ROLE seven LOGIN PASSWORD 'seven'" 2>/dev/null || true
    runuser -u postgres -- createdb -O seven seven
    PGPASSWORD=seven psql -q -h localhost -U seven -d seven -v ON_ERROR_STOP=1 \
        -f Seven.Integrations.Selraro.Data/sql/esquema.sql -f stubs/datos_muestra.sql
fi

# A server still running from an earlier start holds the old bin/: stop it.
[ -f $RUN/nginx.pid ] && nginx -c $RUN/nginx.conf -s stop 2>/dev/null || true
[ -f $RUN/fastcgi.pid ] && kill $(cat $RUN/fastcgi.pid) 2>/dev/null || true
sleep 1
rm -rf /tmp/*-temp-aspnet-0

MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:$WEB /socket=tcp:127.0.0.1:9000 > $RUN/fastcgi.log 2>&1 &
echo $! > $RUN/fastcgi.pid
sed "s|@WEB@|$WEB|; s|@PORT@|$PORT|; s|@RUN@|$RUN|g" host/nginx.conf > $RUN/nginx.conf
nginx -c $RUN/nginx.conf

for i in $(seq 1 60); do
    case $(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/Login.aspx") in 000|502) ;; *) break ;; esac
    sleep 1
done
echo "Seven Integrations Selraro: http://127.0.0.1:$PORT/Login.aspx"
