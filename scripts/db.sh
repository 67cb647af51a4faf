#!/usr/bin/env bash
# Starts MariaDB on 127.0.0.1 (port BRIVEVIA_DB_PORT, 3307 unless set) with its own data folder,
# .mariadb/ (not tracked), unless it already runs there; then makes the main and the kid database
# from Brivevia/db/schema.sql, with the user that the program connects as. Given a config file,
# it then writes the program's connection strings into it with the installer stand-in
# (stubs/InstallerStub, built beforehand).
set -euo pipefail
cd "$(dirname "$0")/.."
DATA="$PWD/.mariadb"
SOCK="$DATA/mariadb.sock"
PORT="${BRIVEVIA_DB_PORT:-3307}"

if ! mariadb-admin -S "$SOCK" -u root ping >/dev/null 2>&1; then
    [ -d "$DATA/mysql" ] || mariadb-install-db --user="$(id -un)" --datadir="$DATA" \
        --auth-root-authentication-method=normal >"$DATA.install.log" 2>&1
    mariadbd --user="$(id -un)" --datadir="$DATA" --socket="$SOCK" --port="$PORT" \
        --bind-address=127.0.0.1 >"$DATA/mariadbd.log" 2>&1 &
    for _ in $(seq 60); do
        mariadb-admin -S "$SOCK" -u root ping >/dev/null 2>&1 && break
        sleep 0.5
    done
fi

mariadb -S "$SOCK" -u root <<'SQL'
CREATE DATABASE IF NOT EXISTS brivevia;
CREATE DATABASE IF NOT EXISTS brivevia_kid;
CREATE USER IF NOT EXISTS 'brivevia'@'127.0.0.1' IDENTIFIED BY 'brivevia';
GRANT ALL ON brivevia.* TO 'brivevia'@'127.0.0.1';
GRANT ALL ON brivevia_kid.* TO 'brivevia'@'127.0.0.1';
SQL
for db in brivevia brivevia_kid; do
    mariadb -S "$SOCK" -u root "$db" <Brivevia/db/schema.sql
done

if [ $# -gt 0 ]; then
    mono stubs/InstallerStub/bin/Debug/net48/InstallerStub.exe "$1" \
        "Server=127.0.0.1;Port=$PORT;Database=brivevia;Uid=brivevia;Pwd=brivevia" \
        "Server=127.0.0.1;Port=$PORT;Database=brivevia_kid;Uid=brivevia;Pwd=brivevia"
fi
