#!/usr/bin/env bash
# Serves the web applications on http://127.0.0.1:8080 with fastcgi-mono-server4 behind nginx (web/stop.sh stops them).
# Applications: every folder of web/ that holds a web.config, at /<folder> (tokens, rest, manager...). Build first (see README).
set -eu
web=$(cd "$(dirname "$0")" && pwd)
run=${WEB_RUN_DIR:-$web/../.run}
mkdir -p "$run/temp"
port=${WEB_PORT:-8080}
fcgi=${FASTCGI_PORT:-9009}
apps=""
for root in "$web"/*/; do
  name=$(basename "$root")
  [ -f "$root/web.config" ] && apps="$apps${apps:+,}/$name:$web/$name"
done
export MONO_IOMAP=all
# Mono swaps the framework's SQL Server membership and role providers for SQLite ones unless told not to.
export MONO_ASPNET_INHIBIT_SETTINGSMAP=1
# Native libraries in the web roots' bin/ (ASP.NET loads the assemblies from shadow copies, without them).
for bin in "$web"/*/bin; do export LD_LIBRARY_PATH="$bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"; done
# The GIS server stand-in's store: a copy of the sample store, kept across starts (delete it to start afresh).
export GIS_SERVER_STORE=${GIS_SERVER_STORE:-$run/gisserver}
[ -d "$GIS_SERVER_STORE" ] || cp -r "$web/../stubs/GisServer/sample" "$GIS_SERVER_STORE"
# The web server stand-in's writable site root: the application builder's web applications and the KML folder.
export IIS_APPLICATIONS_ROOT=${IIS_APPLICATIONS_ROOT:-$run/webapps}
mkdir -p "$IIS_APPLICATIONS_ROOT/kml"
fastcgi-mono-server4 /applications="$apps" /socket=tcp:127.0.0.1:$fcgi /printlog=true > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  include /etc/nginx/mime.types;
  access_log $run/nginx-access.log;
  client_body_temp_path $run/temp/body;
  fastcgi_temp_path $run/temp/fastcgi;
  proxy_temp_path $run/temp/proxy;
  uwsgi_temp_path $run/temp/uwsgi;
  scgi_temp_path $run/temp/scgi;
  server {
    listen 127.0.0.1:$port;
    root $web;
    # The GIS server's output directory (exported map images), at the URL its directories.xml gives it.
    location /output/ { alias $GIS_SERVER_STORE/directories/output/; }
    # The mobile application asks for the project catalog at /Mobile/ (the web server's paths ignore case).
    rewrite ^/Mobile/(.*)\$ /mobile/\$1 last;
    # The GIS server's SOAP catalog answers at /services itself, the root of the services application.
    location = /services { rewrite ^ /services/ last; }
    location / {
      fastcgi_pass 127.0.0.1:$fcgi;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -c "$run/nginx.conf" -p "$run"
for i in $(seq 1 30); do
  curl -sf -o /dev/null "http://127.0.0.1:$port/tokens/gettoken.html" && break
  sleep 1
done
echo "serving http://127.0.0.1:$port/tokens"
