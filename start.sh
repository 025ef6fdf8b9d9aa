#!/bin/bash
# Serves the site at http://127.0.0.1:8080/ until stopped: Mono's FastCGI server runs the pages, nginx
# is in front. Stopping this script stops both. Build first: dotnet build src
cd "$(dirname "$0")"
trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap exit INT TERM
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c nginx.conf &
wait
