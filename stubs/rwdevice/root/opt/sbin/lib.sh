# Stand-in for the RW device: helpers sourced by the stand-in scripts in /opt/sbin.
MODEL=$(cat /etc/firmware.model)
if [ "$MODEL" = RW10 ]; then DATA=/home/appliance/data LOG=/var/log/messages ULOG=/home/appliance/backup/logs/upgrade.log
else DATA=/home/root/data LOG=/home/root/log/messages ULOG=/home/root/log/upgrade.log; fi
log() { echo "$(date '+%b %d %H:%M:%S') ${0##*/}: $*" >> "$LOG"; }
# conf DIR/NAME VALUE: write VALUE to $DATA/DIR/NAME.conf (secrets base64-encoded, see decryptPasswordutil.sh)
conf() {
  v=$2; case $1 in *assword*|*Key|*community) v=$(printf %s "$2" | base64 -w0);; esac
  printf '%s\n' "$v" > "$DATA/$1.conf" && log "${1#*/} updated"
}
# opts "e=name1 u=name2 ..." -e V1 -u V2 ...: conf websign/nameN for each option given
opts() {
  m=$1; shift
  while [ $# -gt 1 ]; do for p in $m; do [ "-${p%%=*}" = "$1" ] && conf "websign/${p#*=}" "$2"; done; shift 2; done
  return 0
}
# fetch URL FILE [USER PASS]: curl download; sftp:// paths are taken from the user's home
fetch() {
  case $1 in sftp://*) set -- "sftp://$(echo "${1#sftp://}" | sed 's#/#/~/#')" "$2" "$3" "$4";; esac
  if [ -n "$3" ]; then curl -sfk -u "$3:$4" -o "$2" "$1"; else curl -sfk -o "$2" "$1"; fi
}
