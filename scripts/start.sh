#!/usr/bin/env bash
# Starts the program under Mono: MariaDB with the schema and the sample rows (stubs/), the
# connection strings written by the installer stand-in (stubs/InstallerStub), then Brivevia.exe.
set -euo pipefail
cd "$(dirname "$0")/.."
PORT="${BRIVEVIA_DB_PORT:-3307}"

bash scripts/db.sh
for db in brivevia brivevia_kid; do
    mariadb -S .mariadb/mariadb.sock -u root "$db" <stubs/sample_rows.sql
done

dotnet build stubs/InstallerStub/InstallerStub.csproj -nologo -v q
OUT=002_Brivevia/bin/Debug/net48
mono stubs/InstallerStub/bin/Debug/net48/InstallerStub.exe "$OUT/Brivevia.exe.config" \
    "Server=127.0.0.1;Port=$PORT;Database=brivevia;Uid=brivevia;Pwd=brivevia" \
    "Server=127.0.0.1;Port=$PORT;Database=brivevia_kid;Uid=brivevia;Pwd=brivevia"

export FONTCONFIG_FILE="$PWD/stubs/fonts.conf"
cd "$OUT"
if [ -n "${DISPLAY:-}" ]; then exec mono Brivevia.exe; else exec xvfb-run -a mono Brivevia.exe; fi
