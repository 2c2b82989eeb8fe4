#!/usr/bin/env bash
# Builds the whole suite and runs every test under Mono on a virtual display; ends with the line
# "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Fennotra.slnx -nologo -v q || exit 1
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
unset MONO_IOMAP
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/Fennotra.Tests/bin/Debug/Fennotra.Tests.dll -noshadow -xml tests/results.xml
status=$?
if [ -f tests/results.xml ]; then
  passed=$(grep -o 'passed="[0-9]*"' tests/results.xml | head -1 | tr -dc 0-9)
  failed=$(grep -o 'failed="[0-9]*"' tests/results.xml | head -1 | tr -dc 0-9)
  echo "${passed:-0} passed, ${failed:-0} failed"
fi
exit $status
