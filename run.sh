#!/bin/bash
# Builds the news site and serves it on http://127.0.0.1:PORT/ with fastcgi-mono-server4 behind nginx.
# Usage: ./run.sh [PORT] [SITE_ROOT]. NOBUILD=1 skips the build (the tests serve a built copy).
set -e
here=$(cd "$(dirname "$0")" && pwd)
port=${1:-8080}
site=$(cd "${2:-$here/001_news/src}" && pwd)
[ -n "$NOBUILD" ] || dotnet build "$here/001_news/src/news.csproj" -nologo -v q
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
user root; daemon off; pid $run/nginx.pid; error_log $run/error.log;
events {}
http { access_log off; charset utf-8; client_body_temp_path $run; fastcgi_temp_path $run;
  server { listen 127.0.0.1:$port; root $site;
    location ~ ^/(bin|obj|App_Data)/ { return 404; }
    location / { index index.aspx; fastcgi_pass unix:$run/fcgi.sock; include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO ""; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; } } }
CONF
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
trap 'exit 0' TERM INT
TMPDIR=$run fastcgi-mono-server4 /applications=/:"$site" /socket=unix /filename="$run/fcgi.sock" &
nginx -c "$run/nginx.conf" &
echo "serving $site on http://127.0.0.1:$port/"
wait
