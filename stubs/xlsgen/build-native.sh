#!/usr/bin/env bash
# Builds the xlsgen.dll stand-in (libxlsgen.so), reached through the dllmap in stubs/Kernel32/BRISANEX.Base.dll.config.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -Wall -o bin/libxlsgen.so xlsgen.c
