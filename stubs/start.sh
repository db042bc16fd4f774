#!/usr/bin/env bash
# Starts COM_A under Mono with its stand-ins: the printer stand-in (PrinterStub) behind a socat
# pty pair whose program end is linked as /dev/ttyUSB9 (PRINTER_PORT), ptyioctl.so through
# LD_PRELOAD, and MonoStart for SerialPort.DataReceived. Arguments go to the printer stand-in
# (--lid-open, --no-material, --fault CODE, --ribbon-out); it logs to stubs/bin/printer.log.
set -e
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/MonoStart.csproj" -nologo -v q
dotnet build "$here/PrinterStub.csproj" -nologo -v q
gcc -shared -fPIC -o "$here/bin/ptyioctl.so" "$here/ptyioctl.c" -ldl
out="$here/bin/Debug/net48"
port=${PRINTER_PORT:-/dev/ttyUSB9}
# A link left by a stand-in that was killed would keep socat from making a new one.
if [ -L "$port" ]; then rm -f "$port"; fi
printer="mono $out/PrinterStub.exe --log $here/bin/printer.log"
[ $# -eq 0 ] || printer="$printer $*"
socat PTY,link="$port",raw,echo=0 EXEC:"$printer" &
socat_pid=$!
trap 'kill $socat_pid 2>/dev/null || true' EXIT
sleep 1
cd "$out"
LD_PRELOAD="$here/bin/ptyioctl.so" MONO_IOMAP=all mono MonoStart.exe
