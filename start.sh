#!/usr/bin/env bash
# Builds the site and starts it: PostgreSQL (role, database and schema of Web.config),
# fastcgi-mono-server4 and nginx on 127.0.0.1:$PORT (8080 unless set). Safe to run again.
set -e
cd "$(dirname "$0")"
root=$PWD
port=${PORT:-8080}
fcgi=${FCGI_PORT:-9000}
export MONO_IOMAP=all

dotnet build FT/FT.csproj -nologo -v q

read -r ver cluster _ < <(pg_lsclusters -h | head -n 1)
pg_ctlcluster "$ver" "$cluster" status > /dev/null || pg_ctlcluster "$ver" "$cluster" start
runuser -u postgres -- psql -qc "CREATE ROLE ft LOGIN PASSWORD 'ft'" 2> /dev/null || true
runuser -u postgres -- createdb -O ft ft 2> /dev/null || true
PGPASSWORD=ft PGOPTIONS="-c client_min_messages=warning" psql -h 127.0.0.1 -U ft -d ft -q -f db/schema.sql

pkill -f "fastcgi-mono-server4.*tcp:127.0.0.1:$fcgi" || true
setsid nohup fastcgi-mono-server4 /applications=/:"$root"/ /socket=tcp:127.0.0.1:$fcgi > /tmp/ft-fastcgi.log 2>&1 &

conf=/tmp/ft-nginx-$port.conf
cat > "$conf" <<CONF
pid /tmp/ft-nginx-$port.pid;
error_log /tmp/ft-nginx-$port.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$port;
        root $root;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$fcgi;
        }
    }
}
CONF
nginx -c "$conf" -s stop 2> /dev/null && sleep 1 || true
nginx -c "$conf"

url=http://127.0.0.1:$port/src/NetPositionDetailsM.aspx
for i in $(seq 120); do
    curl -sf -o /dev/null "$url" && curl -sf -o /dev/null "http://127.0.0.1:$port/stubs/Login.aspx" && break
    [ "$i" = 120 ] && { echo "the site did not answer; see /tmp/ft-fastcgi.log" >&2; exit 1; }
    sleep 2
done
echo "Site running: $url"
