#!/usr/bin/python3
# Stand-in for the RW device: HTTP (port 80), UDP discovery (port 5000) and FTP (port 21) of one
# device, answered from the device's copy directory.  Usage: device.py IP COPYDIR  (run by `start`)
import os, socket, subprocess, sys, threading, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape
from pyftpdlib.authorizers import AuthenticationFailed, DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

IP, D = sys.argv[1], os.path.realpath(sys.argv[2])
HOMES = {'root': '/home/root', 'backup': '/home/appliance/backup/websigns'}
# conf file name -> property name, where they differ
NAMES = {'name': 'roomname', 'location': 'roomlocation', 'ntpserver': 'ntpserveraddress',
         'capacity': 'roomcapacity', 'description': 'facilitiesintheroom', 'phone': 'roomphone'}


def rd(path):
    try:
        with open(D + path, encoding='utf-8', errors='replace') as f:
            return f.read().strip()
    except OSError:
        return ''


def data():
    return '/home/appliance/data' if rd('/etc/firmware.model') == 'RW10' else '/home/root/data'


def confs():
    out = {}
    for sub in ('websign', 'roombooker'):
        d = data() + '/' + sub
        for fn in sorted(os.listdir(D + d)) if os.path.isdir(D + d) else []:
            if fn.endswith('.conf'):
                out[NAMES.get(fn[:-5], fn[:-5])] = rd(d + '/' + fn)
    return out


def root_hash():
    for line in rd('/etc/shadow').splitlines():
        f = line.split(':')
        if f[0] == 'root':
            return f[1]
    return ''


def password_ok(pw):
    h = root_hash()
    if not h.startswith('$6$'):
        return False
    r = subprocess.run(['openssl', 'passwd', '-6', '-salt', h.split('$')[2], '-stdin'],
                       input=pw, capture_output=True, text=True)
    return r.stdout.strip() == h


def configuration():
    c = confs()
    c['httpsenforced'] = 'yes' if c.get('protocol') == 'https' else 'no'
    c['ntp'] = 'enabled' if c.get('ntp') == 'true' else 'disabled'
    if data() == '/home/root/data':
        c['debuglogging'] = 'on' if c.get('debuglogging') in ('debug', 'on') else 'off'
    else:
        c['debuglogging'] = 'on' if '4' in rd('/opt/init.d/logger.properties') else 'off'
    c['rootloginpw'] = root_hash()
    return c


def properties():
    return {'fwversionsinstalled': rd('/etc/firmware.version'),
            'fwpatchesinstalled': rd('/home/root/data/firmware.patches'),
            'model': rd('/etc/firmware.model'), 'macaddress': rd('/etc/macaddress'),
            'serialnumber': rd('/etc/serialnumber'), 'hostname': rd('/etc/hostname')}


def status():
    try:
        up = int(time.time() - os.path.getmtime(D + '/run/sshd.pid'))
    except OSError:
        up = 0
    s = {'uptime': '%d days, %02d:%02d' % (up // 86400, up // 3600 % 24, up // 60 % 60),
         'devicestatus': rd('/home/root/data/devicestatus')}
    if os.path.exists(D + '/home/root/data/caution_error_code'):
        s['caution_error_code'] = rd('/home/root/data/caution_error_code')
    return s


def props_xml(d):
    q = lambda v: escape(v, {'"': '&quot;'})
    return '<Properties>%s</Properties>' % ''.join(
        '<Property name="%s" value="%s"/>' % (q(k), q(v)) for k, v in d.items())


def about():
    return ('<html><head><title>About</title></head><body><h2>%s %s</h2>'
            '<p>Firmware version: %s</p></body></html>' %
            (escape(rd('/etc/product.name')), escape(rd('/etc/firmware.model')),
             escape(rd('/etc/firmware.version'))))


def discovery():
    c = confs()
    fields = [('ip', IP), ('fwversion', rd('/etc/firmware.version')),
              ('fwpatch', rd('/home/root/data/firmware.patches')), ('macaddress', rd('/etc/macaddress')),
              ('serialnumber', rd('/etc/serialnumber')), ('devicename', c.get('roomname', '')),
              ('hostname', rd('/etc/hostname')), ('buddyexist', 'false'),
              ('devicestatus', rd('/home/root/data/devicestatus')), ('devicetype', rd('/etc/firmware.model')),
              ('httptag', c.get('protocol', 'http')), ('connector', c.get('Sync_Connector_Name', ''))]
    return '<Properties>%s</Properties>' % ''.join('<%s>%s</%s>' % (k, escape(v), k) for k, v in fields)


PAGES = {'/About.action': ('text/html', about), '/DeviceConfiguration.action': ('text/xml', lambda: props_xml(configuration())),
         '/DeviceProperties.action': ('text/xml', lambda: props_xml(properties())),
         '/DeviceStatus.action': ('text/xml', lambda: props_xml(status()))}


class Http(BaseHTTPRequestHandler):
    def do_GET(self):
        page = PAGES.get(self.path.split('?')[0])
        body = (page[1]() if page else 'not found').encode('utf-8')
        self.send_response(200 if page else 404)
        self.send_header('Content-Type', (page[0] if page else 'text/plain') + '; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


def udp(s):
    want = os.environ.get('RWDEVICE_BROADCAST_MESSAGE', '').strip()  # empty: answer any datagram
    while True:
        msg, (host, _) = s.recvfrom(4096)
        if msg.strip() and (not want or msg.decode('utf-8', 'replace').strip() == want):
            s.sendto(discovery().encode('utf-8'), (host, 5001))


class Auth(DummyAuthorizer):
    # root: the device password (the copy's /etc/shadow); backup: that too, or $RWDEVICE_BACKUP_PASSWORD
    def validate_authentication(self, user, pw, handler):
        extra = os.environ.get('RWDEVICE_BACKUP_PASSWORD') if user == 'backup' else None
        if user not in HOMES or not (password_ok(pw) or (extra and pw == extra)):
            raise AuthenticationFailed('Authentication failed.')


class Ftp(FTPHandler):
    banner = 'RW device stand-in FTP ready.'

    def on_login(self, user):  # file system root is the device's /, start in the user's home
        self.fs.cwd = HOMES[user]


if __name__ == '__main__':
    auth = Auth()
    for user in HOMES:
        auth.add_user(user, '', D, perm='elradfmwMT')
    Ftp.authorizer = auth
    threading.Thread(target=ThreadingHTTPServer((IP, 80), Http).serve_forever, daemon=True).start()
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.bind((IP, 5000))
    threading.Thread(target=udp, args=(sock,), daemon=True).start()
    FTPServer((IP, 21), Ftp).serve_forever()
