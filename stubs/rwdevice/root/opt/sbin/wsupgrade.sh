#!/bin/sh
# Stand-in for the RW device: wsupgrade.sh -f URL|file:PATH [-u USER -p PASS] [-d] [-n] [-s]
# The image is a tar.gz holding firmware.version (and optionally firmware.model). It is fetched
# (-s: over SFTP), checked against IMAGE.md5 if that exists, and its version is installed.
# Exit codes as the console reads them: 1 bad file, 5 bad arguments, 7 fetch failed, 8 MD5, 20 other model.
. /opt/sbin/lib.sh
while [ $# -gt 0 ]; do case $1 in -f) f=$2; shift;; -u) u=$2; shift;; -p) p=$2; shift;; -s) s=1;; esac; shift; done
[ -n "$f" ] || exit 5
img=/tmp/upgrade.img; rm -f $img $img.md5
case $f in
  file:*) cp "${f#file:}" $img || exit 1; cp "${f#file:}.md5" $img.md5 2>/dev/null ;;
  *) [ -n "$s" ] && f=sftp://${f#*://}
     fetch "$f" $img "$u" "$p" || exit 7; fetch "$f.md5" $img.md5 "$u" "$p" ;;
esac
if [ -s $img.md5 ]; then [ "$(cut -c1-32 $img.md5 | tr A-F a-f)" = "$(md5sum < $img | cut -c1-32)" ] || exit 8; fi
v=$(tar xzOf $img firmware.version 2>/dev/null) && [ -n "$v" ] || exit 1
m=$(tar xzOf $img firmware.model 2>/dev/null); [ -z "$m" ] || [ "$m" = "$MODEL" ] || exit 20
echo "$v" > /etc/firmware.version && rm -f $img $img.md5
echo "$(date) upgraded to $v from ${f##*/}" >> "$ULOG"; log "firmware upgraded to $v"; echo "Upgraded to $v"
