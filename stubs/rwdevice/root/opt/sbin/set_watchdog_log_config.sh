#!/bin/sh
# Stand-in for the RW device: stores its argument(s) in the device's conf file(s).
. /opt/sbin/lib.sh; opts "e=isuploadLogEnabled_logUpload s=ftpLocation_logUpload u=ftpUserName_logUpload p=ftpPassword_logUpload" "$@"
