#!/usr/bin/env bash
# Builds the native Crypt library stand-in. It keeps the name the code loads (Crypt.dll), though it is an ELF shared object.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -Wall -o bin/Crypt.dll crypt.c
