#!/usr/bin/env bash
# Builds the kernel32 stand-in (libkernel32.so), reached through the dllmap in BRISANEX.Base.dll.config.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -Wall -o bin/libkernel32.so kernel32.c -ldl
