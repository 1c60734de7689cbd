#!/usr/bin/env bash
# On a clean checkout: installs what is missing, builds, loads the databases, starts the site, then runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/start.sh
dotnet test tests/FT.Tests -nologo
