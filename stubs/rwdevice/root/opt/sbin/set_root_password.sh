#!/bin/sh
# Stand-in for the RW device: set_root_password.sh -p PASSWORD puts the new root hash in /etc/shadow.
. /opt/sbin/lib.sh
[ "$1" = -p ] && [ -n "$2" ] || { echo "usage: ${0##*/} -p password" >&2; exit 1; }
h=$(printf %s "$2" | openssl passwd -6 -stdin) && sed -i "s|^root:[^:]*:|root:$h:|" /etc/shadow && log "root password changed"
