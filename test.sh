#!/usr/bin/env bash
# Installs what is missing (Debian packages), builds and runs the tests under Mono inside Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
need=""
for pkg in mono-devel libgdiplus xvfb xauth libgtk-3-0; do
    dpkg -s "$pkg" >/dev/null 2>&1 || need="$need $pkg"
done
if [ -n "$need" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
dotnet build tests/KiImageProcessOCV.Tests.csproj -nologo -v q -clp:ErrorsOnly
dotnet build example/Example.csproj -nologo -v q -clp:ErrorsOnly
out=tests/bin/Debug/net48
# Mono's Windows Forms reads desktop colours through GTK+ 2 unless the session is KDE; OpenCV's
# native runtime brings GTK+ 3, and the two can't share a process once OpenCV ran first.
set +e
xvfb-run -a env DESKTOP_SESSION=KDE mono "$(cat $out/xunit.console.path)" $out/KiImageProcessOCV.Tests.dll -noshadow -parallel none | tee $out/test.log
status=${PIPESTATUS[0]}
set -e
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' $out/test.log |
    while read total errors failed skipped; do
        echo "xunit: $((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"
    done
exit "$status"
