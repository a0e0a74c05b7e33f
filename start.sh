#!/usr/bin/env bash
# Starts the site: builds if needed, creates the SQLite database from its script when missing,
# starts the stand-in server, fastcgi-mono-server4 and nginx on 127.0.0.1:$TAPS_PORT (default 8080).
# Process ids go to .run/; ./stop.sh stops them.
set -e
cd "$(dirname "$0")"
ROOT=$(pwd)
PORT=${TAPS_PORT:-8080}
FCGI_PORT=${TAPS_FCGI_PORT:-9000}
RUN=$ROOT/.run
mkdir -p "$RUN"
[ -f src/bin/Taps5.dll ] || dotnet build src/Taps5.csproj -nologo -v q
[ -f stubs/GeoServer/bin/GeoServer.exe ] || dotnet build stubs/GeoServer/GeoServer.csproj -nologo -v q
[ -f src/App_Data/Taps5.db ] || sqlite3 src/App_Data/Taps5.db < src/App_Data/Taps5.sql
mkdir -p src/App_Data/Mail src/FileUploads src/MediaUploads
export MONO_IOMAP=all
# The stand-in for the geocoding and reCAPTCHA services, on the port Web.config's appSettings name.
nohup mono stubs/GeoServer/bin/GeoServer.exe ${TAPS_STUB_PORT:-9100} > "$RUN/geoserver.log" 2>&1 &
echo $! > "$RUN/geoserver.pid"
nohup fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 256; }
http {
    client_body_temp_path $RUN/tmp; proxy_temp_path $RUN/tmp; fastcgi_temp_path $RUN/tmp;
    uwsgi_temp_path $RUN/tmp; scgi_temp_path $RUN/tmp;
    access_log off;
    client_max_body_size 50m;
    fastcgi_read_timeout 600;
    server {
        listen 127.0.0.1:$PORT;
        root $ROOT/src;
        location / { fastcgi_pass 127.0.0.1:$FCGI_PORT; include /etc/nginx/fastcgi_params;
                     fastcgi_param PATH_INFO ""; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; }
    }
}
CONF
mkdir -p "$RUN/tmp"
nginx -c "$RUN/nginx.conf"
for i in $(seq 1 120); do
    code=$(curl -s -o /dev/null -w '%{http_code}' -m 300 "http://127.0.0.1:$PORT/MotorEclaim/MotorEclaim" || true)
    [ "$code" != 000 ] && [ "$code" != 502 ] && break
    sleep 1
done
echo "Taps5 is at http://127.0.0.1:$PORT/"
