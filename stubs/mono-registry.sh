#!/bin/sh
# Stand-in for Windows' HKCU\SOFTWARE\Microsoft\Windows\CurrentVersion\Run key, which Windows always has:
# Mono keeps the registry under $HOME/.mono/registry and needs the key's folder to exist.
mkdir -p "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"
