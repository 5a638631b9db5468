#!/usr/bin/env bash
# Starts or stops the identity provider: mod-mono-server4 and Apache, both serving as www-data,
# on http://127.0.0.1:${IDP_PORT:-8080}/, serving ${IDP_SITE:-../src}. Run as root: idp.sh start | stop
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
export IDP_SITE=${IDP_SITE:-$(cd "$here/../src" && pwd)}
export IDP_PORT=${IDP_PORT:-8080}
export IDP_RUN=${IDP_RUN:-/tmp/belveren-idp}

case "${1:-}" in
start)
  mkdir -p "$IDP_RUN"
  chown www-data:www-data "$IDP_RUN"
  su -s /bin/sh www-data -c "cd '$IDP_RUN' && HOME='$IDP_RUN' nohup mod-mono-server4 --filename '$IDP_RUN/mod_mono_server' \
    --applications '/:$IDP_SITE' --nonstop >'$IDP_RUN/mono.log' 2>&1 & echo \$! >'$IDP_RUN/mono.pid'"
  for i in $(seq 1 60); do [ -S "$IDP_RUN/mod_mono_server" ] && break; sleep 0.5; done
  apache2 -f "$here/apache.conf" -k start
  # The first request compiles the pages.
  for i in $(seq 1 120); do
    code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$IDP_PORT/ConfigurationError.aspx" || true)
    [ "$code" = 200 ] && { echo "identity provider on http://127.0.0.1:$IDP_PORT/"; exit 0; }
    sleep 1
  done
  echo "identity provider did not start; see $IDP_RUN" >&2
  exit 1
  ;;
stop)
  apache2 -f "$here/apache.conf" -k stop || true
  [ -f "$IDP_RUN/mono.pid" ] && kill "$(cat "$IDP_RUN/mono.pid")" 2>/dev/null || true
  rm -f "$IDP_RUN/mono.pid" "$IDP_RUN/mod_mono_server"
  ;;
*)
  echo "usage: $0 start|stop" >&2
  exit 2
  ;;
esac
