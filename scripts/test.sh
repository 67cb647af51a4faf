#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb, against the MariaDB that scripts/db.sh
# starts. No build server is kept: one kept from an earlier run would hand the tests a gone display.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/db.sh
FONTCONFIG_FILE="$PWD/stubs/fonts.conf" xvfb-run -a \
    dotnet test tests/Brivevia.Tests/Brivevia.Tests.csproj --disable-build-servers "$@"
