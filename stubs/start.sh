#!/bin/bash
# Starts the stand-in host site with the plug-in: builds, lays out the site (bin/, Plugins/CervicalCancer/,
# App_Data/) and serves it with mono-fastcgi-server4 behind nginx on 127.0.0.1 until stopped.
# PORT (default 8080) and SITE (the site's folder, default ./site) change where.
set -e
cd "$(dirname "$0")/.."
PORT=${PORT:-8080}
SITE=$(realpath -m "${SITE:-site}")

dotnet build src/FormPlugin-CervicalCancer.csproj -nologo -v q
mkdir -p "$SITE/bin" "$SITE/Plugins/CervicalCancer" "$SITE/App_Data"
cp src/bin/Debug/net48/* "$SITE/bin/"
cp src/*.aspx src/*.ascx "$SITE/Plugins/CervicalCancer/"
cp stubs/site/web.config stubs/site/Global.asax stubs/site/*.aspx "$SITE/"
cp stubs/site/App_Data/*.sql "$SITE/App_Data/"
sed "s|@SITE@|$SITE|g; s|@PORT@|$PORT|g" stubs/site/nginx.conf > "$SITE/nginx.conf"
rm -f "$SITE/fastcgi.sock"

trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap 'exit 143' TERM INT
fastcgi-mono-server4 /applications=/:"$SITE" /socket=unix:"$SITE/fastcgi.sock" &
nginx -p "$SITE" -c "$SITE/nginx.conf" &
echo "Serving http://127.0.0.1:$PORT/ from $SITE"
wait
