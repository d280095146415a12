#!/usr/bin/env bash
# Builds the whole solution and runs every test project under Mono (inside Xvfb, since some
# tests make windows). Ends with one line "N passed, N failed"; exits non-zero on a failure.
set -euo pipefail
cd "$(dirname "$0")"
for native in stubs/*/build-native.sh; do
  [ -f "$native" ] && bash "$native"
done
dotnet build BRISANEX.sln -c Release -nologo -v q -clp:ErrorsOnly
export MONO_IOMAP=all
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
shopt -s nullglob
dlls=(tests/*/bin/Release/*.Tests.dll)
if [ ${#dlls[@]} -eq 0 ]; then echo "0 passed, 0 failed"; exit 0; fi
rm -f test-results.xml
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" "${dlls[@]}" -parallel none -noshadow -xml test-results.xml || true
python3 - <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    root = ET.parse('test-results.xml').getroot()
except Exception as e:
    print('0 passed, 1 failed'); print('no test results:', e, file=sys.stderr); sys.exit(1)
passed = failed = skipped = 0
for a in root.iter('assembly'):
    total, f, s = int(a.get('total', 0)), int(a.get('failed', 0)) + int(a.get('errors', 0)), int(a.get('skipped', 0))
    passed += total - int(a.get('failed', 0)) - s
    failed += f
    skipped += s
print(f'{passed} passed, {failed} failed' + (f', {skipped} skipped' if skipped else ''))
sys.exit(1 if failed else 0)
PY
