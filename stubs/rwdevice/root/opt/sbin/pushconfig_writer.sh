#!/bin/sh
# Stand-in for the RW device: pushconfig_writer.sh -f (s)ftp://MASTER/pushconfig.tar.gz -u USER -p PASS
# fetches the master's pushconfig.tar.gz and unpacks it into the websign confs.
. /opt/sbin/lib.sh
while [ $# -gt 1 ]; do case $1 in -f) f=$2;; -u) u=$2;; -p) p=$2;; esac; shift 2; done
fetch "$f" /tmp/pushconfig.tar.gz "$u" "$p" || { echo "cannot fetch $f" >&2; exit 1; }
tar xzf /tmp/pushconfig.tar.gz -C "$DATA/websign" && rm -f /tmp/pushconfig.tar.gz && log "configuration taken from ${f%/*}"
