#!/bin/bash
# Serves the site on http://localhost:8080/ until stopped (see README.md). Usage: ./start.sh [fixture-file]
fixture=$(realpath "${1:-$(dirname "$0")/stubs/fixture.txt}")
cd "$(dirname "$0")"
site=$PWD/src/fentario/fenerfikstur
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log stderr;
events {}
http {
    access_log off;
    server {
        listen 8080;
        root $site;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_index Default.aspx;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap exit INT TERM
python3 stubs/fixture-site.py "$fixture" 8081 &
http_proxy=http://127.0.0.1:8081 fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 &
nginx -p "$run" -c "$run/nginx.conf" &
wait -n
