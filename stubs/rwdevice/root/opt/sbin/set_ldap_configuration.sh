#!/bin/sh
# Stand-in for the RW device: stores its argument(s) in the device's conf file(s).
. /opt/sbin/lib.sh; opts "e=ldapauthenable u=ldapusername p=ldappassword a=ldapsearchattribute c=ldapsearchbasedoncn d=ldapsearchdomain s=ldapserver" "$@"
