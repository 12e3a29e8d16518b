#!/usr/bin/env bash
# Builds every project of the repository and runs all tests under Mono (windows under Xvfb).
# Prints the totals as its last line, "N passed, N failed"; exits non-zero on a failure.
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all

for project in */*.csproj stubs/*/*.csproj tests/*/*.csproj; do
    [ -e "$project" ] || continue
    dotnet build "$project" -nologo -v q || { echo "build failed: $project"; echo "0 passed, 1 failed"; exit 1; }
done

packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
assemblies=()
for project in tests/*/*.csproj; do
    assemblies+=("$(dirname "$project")/bin/Debug/net48/$(basename "$project" .csproj).dll")
done

rm -f test-results.xml
xvfb-run -a -s "-screen 0 1024x768x24" mono "$runner" "${assemblies[@]}" -noshadow -xml test-results.xml
status=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
try:
    root = ET.parse("test-results.xml").getroot()
except Exception:
    print("0 passed, 1 failed"); raise SystemExit
a = root.findall("assembly")
passed = sum(int(x.get("passed", 0)) for x in a)
failed = sum(int(x.get("failed", 0)) + int(x.get("errors", 0)) for x in a)
print(f"{passed} passed, {failed} failed")
PY
exit $status
