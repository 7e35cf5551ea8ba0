#!/usr/bin/env bash
# Installs and starts the database servers the application and its tests use, on 127.0.0.1, and
# creates the application's database from its schema. Run as root on Debian; safe to run again.
#   MariaDB   127.0.0.1:3306  user elredor / elredor, database TRAZABILIDADDB (033_part/sql/TRAZABILIDADDB.sql)
#   Firebird 3 127.0.0.1:3069 (the port the code defaults to), SYSDBA / masterkey, files in /srv/firebird/data
set -euo pipefail
cd "$(dirname "$0")/.."
export DEBIAN_FRONTEND=noninteractive

FB_PASSWORD=masterkey
FB_PORT=3069
DB_USER=elredor
DB_PASSWORD=elredor

echo "firebird3.0-server shared/firebird/sysdba_password/first_install password $FB_PASSWORD" | debconf-set-selections
packages="mariadb-server mariadb-client firebird3.0-server"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get install -y -qq $packages >/dev/null || { apt-get update -qq && apt-get install -y -qq $packages >/dev/null; }
fi

# --- MariaDB ----------------------------------------------------------------------------------
# Table names are compared without case, as the callers name one table in several cases. The given SQL is
# SQL Server's: a backslash is an ordinary character and [bracketed] names are quoted names (MSSQL).
cat > /etc/mysql/mariadb.conf.d/60-elredor.cnf <<'EOF'
[mysqld]
bind-address = 127.0.0.1
port = 3306
lower_case_table_names = 1
sql_mode = MSSQL,STRICT_TRANS_TABLES,ERROR_FOR_DIVISION_BY_ZERO,NO_AUTO_CREATE_USER,NO_ENGINE_SUBSTITUTION,NO_BACKSLASH_ESCAPES
EOF
if mysqladmin ping >/dev/null 2>&1; then
    [ "$(mysql -N -e 'select @@lower_case_table_names')" = 1 ] || service mariadb restart >/dev/null
else
    service mariadb start >/dev/null
fi
for _ in $(seq 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
mysql < 033_part/sql/TRAZABILIDADDB.sql
mysql <<EOF
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASSWORD';
GRANT ALL PRIVILEGES ON *.* TO '$DB_USER'@'localhost';
GRANT ALL PRIVILEGES ON *.* TO '$DB_USER'@'127.0.0.1';
EOF

# --- Firebird 3 -------------------------------------------------------------------------------
conf=/etc/firebird/3.0/firebird.conf
sed -i -E '/^\s*(RemoteServicePort|RemoteBindAddress)\s*=/d' "$conf"
printf 'RemoteServicePort = %s\nRemoteBindAddress = 127.0.0.1\n' "$FB_PORT" >> "$conf"
mkdir -p /srv/firebird/data
chown firebird:firebird /srv/firebird/data

fb_wait() { for _ in $(seq 30); do (exec 3<>/dev/tcp/127.0.0.1/$FB_PORT) 2>/dev/null && return 0; sleep 1; done; return 1; }
# The running server must listen on the configured port; restart it to read the config.
service firebird3.0 stop >/dev/null || true
# Sets the SYSDBA password straight in the security database while the server is down.
echo "create or alter user SYSDBA password '$FB_PASSWORD';" \
    | runuser -u firebird -- isql-fb -q -user SYSDBA /var/lib/firebird/3.0/system/security3.fdb
sed -i -E "s/^\s*ISC_PASSWORD=.*/ISC_PASSWORD=\"$FB_PASSWORD\"/" /etc/firebird/3.0/SYSDBA.password
service firebird3.0 start >/dev/null
fb_wait
echo "databases: MariaDB on 127.0.0.1:3306 (TRAZABILIDADDB), Firebird on 127.0.0.1:$FB_PORT"
