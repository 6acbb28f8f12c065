#!/usr/bin/env bash
# Builds the whole suite and runs every test: the net48 test projects under Mono with xunit's console
# runner (one at a time, windows under Xvfb), the net10.0 ones with dotnet test.
set -u
cd "$(dirname "$0")"
dotnet build Pelrira.slnx || exit 1
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
  Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 &
  xvfb=$!
  export DISPLAY=:97
  sleep 1
fi
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
mkdir -p TestResults
rc=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  name=$(basename "$dll" .dll)
  timeout 1200 mono "$runner" "$dll" -noshadow -parallel none -xml "TestResults/$name.xml" || rc=1
done
for proj in tests/*/*.Tests.csproj; do
  grep -q '<TargetFramework>net10.0' "$proj" || continue
  name=$(basename "$proj" .csproj)
  dotnet test "$proj" --no-build --logger "trx;LogFileName=$PWD/TestResults/$name.trx" || rc=1
done
[ -n "${xvfb:-}" ] && kill "$xvfb"
python3 - <<'PY'
import glob, re
p = f = 0
for x in glob.glob("TestResults/*.xml"):
    for m in re.finditer(r'<assembly [^>]*?passed="(\d+)" failed="(\d+)"', open(x, encoding="utf-8").read()):
        p += int(m[1]); f += int(m[2])
for x in glob.glob("TestResults/*.trx"):
    m = re.search(r'<Counters [^>]*?passed="(\d+)" failed="(\d+)"', open(x, encoding="utf-8").read())
    if m: p += int(m[1]); f += int(m[2])
print(f"{p} passed, {f} failed")
PY
exit $rc
