#!/bin/sh
# Stand-in for the RW device: decryptPasswordutil.sh VALUE prints a secret stored by the stand-in setters (they store base64).
printf %s "$1" | base64 -d
