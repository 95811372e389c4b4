#!/usr/bin/env bash
# Installs what is missing (Mono, from Debian's packages), builds the solution and runs its tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete
fi
export MONO_IOMAP=all
dotnet build Office365Import.sln
dotnet test Office365Import.sln --no-build
