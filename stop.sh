#!/usr/bin/env bash
# Stops what ./start.sh started, by its saved process ids.
cd "$(dirname "$0")/.run" 2>/dev/null || exit 0
for f in nginx.pid fastcgi.pid geoserver.pid; do
    [ -f $f ] && kill $(cat $f) 2>/dev/null; rm -f $f
done
sleep 2
exit 0
