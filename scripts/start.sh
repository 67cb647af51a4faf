#!/usr/bin/env bash
# Starts the program under Mono: MariaDB with the schema and the sample rows (stubs/), the
# connection strings written by the installer stand-in (stubs/InstallerStub), then Brivevia.exe.
set -euo pipefail
cd "$(dirname "$0")/.."
OUT=Brivevia/bin/Debug/net48

dotnet build stubs/InstallerStub/InstallerStub.csproj -nologo -v q
bash scripts/db.sh "$OUT/Brivevia.exe.config"
for db in brivevia brivevia_kid; do
    mariadb -S .mariadb/mariadb.sock -u root "$db" <stubs/sample_rows.sql
done

export FONTCONFIG_FILE="$PWD/stubs/fonts.conf"
cd "$OUT"
if [ -n "${DISPLAY:-}" ]; then exec mono Brivevia.exe; else exec xvfb-run -a mono Brivevia.exe; fi
