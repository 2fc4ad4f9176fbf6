#!/usr/bin/env bash
# Stops what web/start.sh started.
run=${WEB_RUN_DIR:-$(cd "$(dirname "$0")" && pwd)/../.run}
[ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null
[ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null
rm -f "$run/nginx.pid" "$run/fastcgi.pid"
exit 0
