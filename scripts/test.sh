#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb, against the MariaDB that scripts/db.sh
# starts. Before the run, db.sh has the installer stand-in write the connection strings into the test
# host's config, as the installer does for the program: Mono's ConfigurationManager does not reread a
# section once loaded. No build server is kept: one kept from an earlier run would hand the tests a
# gone display.
set -euo pipefail
cd "$(dirname "$0")/.."

dotnet build tests/Brivevia.Tests/Brivevia.Tests.csproj --disable-build-servers -nologo
bash scripts/db.sh tests/Brivevia.Tests/bin/Debug/net48/Brivevia.Tests.dll.config
FONTCONFIG_FILE="$PWD/stubs/fonts.conf" xvfb-run -a \
    dotnet test tests/Brivevia.Tests/Brivevia.Tests.csproj --no-build --disable-build-servers "$@"
