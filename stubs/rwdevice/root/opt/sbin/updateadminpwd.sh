#!/bin/sh
# Stand-in for the RW device: updateadminpwd.sh PASSWORD stores the admin page password's SHA-256 (adminpagepw.conf).
. /opt/sbin/lib.sh; printf %s "$1" | sha256sum | cut -d" " -f1 > $DATA/websign/adminpagepw.conf && log "admin page password changed"
