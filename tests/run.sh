#!/usr/bin/env bash
# Builds COM_A, its stand-ins and the tests, then runs the tests under Mono and Xvfb.
set -e
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/COM_A.Tests.csproj" -nologo -v q
gcc -shared -fPIC -o "$here/bin/ptyioctl.so" "$here/../stubs/ptyioctl.c" -ldl
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# A link left by a printer stand-in that was killed would keep socat from making a new one.
if [ -L /dev/ttyUSB9 ]; then rm -f /dev/ttyUSB9; fi
cd "$here/bin/Debug/net48"
xvfb-run -a env LD_PRELOAD="$here/bin/ptyioctl.so" MONO_IOMAP=all mono "$runner" COM_A.Tests.dll -noappdomain "$@"
