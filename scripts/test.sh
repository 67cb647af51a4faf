#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb, against the MariaDB that scripts/db.sh
# starts. Before the run, the installer stand-in writes the connection strings into the test host's
# config, as the installer does for the program: Mono's ConfigurationManager does not reread a
# section once loaded. No build server is kept: one kept from an earlier run would hand the tests a
# gone display.
set -euo pipefail
cd "$(dirname "$0")/.."
PORT="${BRIVEVIA_DB_PORT:-3307}"
OUT=tests/Brivevia.Tests/bin/Debug/net48

bash scripts/db.sh
dotnet build tests/Brivevia.Tests/Brivevia.Tests.csproj --disable-build-servers -nologo
mono "$OUT/InstallerStub.exe" "$OUT/Brivevia.Tests.dll.config" \
    "Server=127.0.0.1;Port=$PORT;Database=brivevia;Uid=brivevia;Pwd=brivevia" \
    "Server=127.0.0.1;Port=$PORT;Database=brivevia_kid;Uid=brivevia;Pwd=brivevia"
FONTCONFIG_FILE="$PWD/stubs/fonts.conf" xvfb-run -a \
    dotnet test tests/Brivevia.Tests/Brivevia.Tests.csproj --no-build --disable-build-servers "$@"
