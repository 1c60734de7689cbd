#!/usr/bin/env bash
# Installs what is missing, builds the FT library into src/bin, loads the MF and OF databases afresh and starts
# the site at http://127.0.0.1:8080/ (and, from a copy with IsAdminUser true, the admin site at :8081); they keep running.
set -euo pipefail
cd "$(dirname "$0")/.."
root=$PWD
if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null || ! [ -x /usr/lib/postgresql/15/bin/postgres ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-complete mono-fastcgi-server4 nginx-light postgresql
fi
dotnet build FT/FT.csproj -nologo -v q

pg_ctlcluster 15 main start 2>/dev/null || pg_ctlcluster 15 main status >/dev/null
su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
SELECT 'CREATE ROLE ft LOGIN PASSWORD ''ft''' WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'ft') \gexec
SELECT 'CREATE DATABASE ' || d || ' OWNER ft' FROM unnest(ARRAY['ftmf', 'ftof']) d WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = d) \gexec
SQL
for db in mf of; do
    PGPASSWORD=ft psql -q -h 127.0.0.1 -U ft -d ft$db -v ON_ERROR_STOP=1 -f db/${db}_schema.sql -f db/${db}_seed.sql
done

admin=/tmp/ft-admin-site
rm -rf $admin && cp -r src $admin
sed -i 's/key="IsAdminUser" value="false"/key="IsAdminUser" value="true"/' $admin/web.config
[ -f /tmp/ft-nginx.pid ] && nginx -c /tmp/ft-nginx.conf -s stop 2>/dev/null || true
pkill -f 'fastcgi-mono-server4.exe' || true
sleep 1
servers=""
for site in "8080 9000 $root/src" "8081 9001 $admin"; do
    set -- $site
    nohup fastcgi-mono-server4 /applications=/:$3 /socket=tcp:127.0.0.1:$2 > /tmp/ft-fastcgi-$1.log 2>&1 &
    servers="$servers server { listen 127.0.0.1:$1; root $3; location / { fastcgi_pass 127.0.0.1:$2;
        include /etc/nginx/fastcgi_params; fastcgi_param PATH_INFO \"\"; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; } }"
done
cat > /tmp/ft-nginx.conf <<CONF
pid /tmp/ft-nginx.pid;
error_log /tmp/ft-nginx-error.log;
events {}
http { access_log off; client_body_temp_path /tmp/ft-nginx-body; fastcgi_temp_path /tmp/ft-nginx-fastcgi; $servers }
CONF
nginx -c /tmp/ft-nginx.conf
for port in 8080 8081; do
    for i in $(seq 120); do
        curl -sf "http://127.0.0.1:$port/stubs/Login.aspx?UserId=C1001&GroupId=G1" >/dev/null && break
        sleep 1
    done
done
curl -sf "http://127.0.0.1:8081/stubs/Login.aspx?UserId=ADMIN1&GroupId=ADMIN" && echo " : site up at http://127.0.0.1:8080/ (admin :8081)"
