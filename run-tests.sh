#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, SQLite), builds everything and runs all tests.
set -euo pipefail
cd "$(dirname "$0")"

need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v xvfb-run >/dev/null || need="$need xvfb xauth"
[ -e /usr/lib/mono/4.5/Mono.Data.Sqlite.dll ] || need="$need libmono-sqlite4.0-cil"
ldconfig -p | grep -q 'libsqlite3\.so\.0' || need="$need libsqlite3-0"
if [ -n "$need" ]; then
  sudo=""; [ "$(id -u)" = 0 ] || sudo=sudo
  $sudo apt-get update -qq
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -qq $need
fi

dotnet build 001_2x2orig/src/TrainerProject/Tests/TrainerProject.Tests.csproj -nologo -v q

# the tests get their own app-data folder and registry (both under HOME)
HOME="$(mktemp -d)" timeout 900 xvfb-run -a mono 001_2x2orig/src/TrainerProject/Tests/bin/Debug/net48/TrainerProject.Tests.exe
