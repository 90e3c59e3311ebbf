#!/usr/bin/env python3
"""Stand-in GSM modem (a device, which is not rebuilt here) on a pseudo-terminal linked as
/dev/ttyUSB0. It answers in text mode the AT commands that GSMManager sends.

Usage: modem.py IMEI NUMBER. Each line "+NUMBER text" on standard input becomes an unread SMS;
each SMS sent through it prints as "SENT +NUMBER text" on standard output. It ends at the end of
its input."""
import os, pty, re, sys, threading, time, tty

LINK = '/dev/ttyUSB0'
imei, number = sys.argv[1], sys.argv[2]
messages = {}  # index -> [number, text, time, unread]
lock = threading.Lock()

master, slave = pty.openpty()
tty.setraw(slave)
if os.path.lexists(LINK):
    os.unlink(LINK)
os.symlink(os.ttyname(slave), LINK)


def answer(command):
    """The modem's answer to one command line, or None for AT+CMGS, which waits for text."""
    upper = command.upper()
    fixed = {'AT': '', 'ATE0': '', 'AT+CMGF=1': '', 'AT+CGMI': 'StandIn', 'AT+CGMM': 'GSM Modem',
             'AT+CGSN': imei, 'AT+CNUM': '+CNUM: "","%s",145' % number, 'AT+CSQ': '+CSQ: 20,99',
             'ATI': 'StandIn GSM Modem'}
    if upper in fixed:
        return fixed[upper]
    if upper == 'AT+CMGL="REC UNREAD"':
        with lock:
            listed = [(i, m) for i, m in sorted(messages.items()) if m[3]]
            for i, m in listed:
                m[3] = False
        return '\r\n'.join('+CMGL: %d,"REC UNREAD","%s",,"%s"\r\n%s' % (i, m[0], m[2], m[1])
                           for i, m in listed)
    deleted = re.fullmatch(r'AT\+CMGD=(\d+)', upper)
    if deleted:
        with lock:
            messages.pop(int(deleted.group(1)), None)
        return ''
    raise KeyError(command)


def serve():
    echo, buffer, sending, sent = True, b'', None, 0
    while True:
        data = os.read(master, 1024)
        if echo and sending is None:
            os.write(master, data)
        buffer += data
        if sending is not None:
            if b'\x1a' not in buffer:
                continue
            text, buffer = buffer.split(b'\x1a', 1)
            sent += 1
            print('SENT %s %s' % (sending, text.decode('utf-8', 'replace')), flush=True)
            os.write(master, b'\r\n+CMGS: %d\r\n\r\nOK\r\n' % sent)
            sending = None
            continue
        while b'\r' in buffer:
            line, buffer = buffer.split(b'\r', 1)
            command = line.decode('utf-8', 'replace').strip()
            if not command:
                continue
            send_to = re.fullmatch(r'AT\+CMGS="([^"]*)"', command, re.I)
            if send_to:
                sending = send_to.group(1)
                os.write(master, b'\r\n> ')
                break
            try:
                body = answer(command)
                echo = False if command.upper() == 'ATE0' else echo
                os.write(master, (('\r\n' + body + '\r\n') if body else '') .encode() + b'\r\nOK\r\n')
            except KeyError:
                os.write(master, b'\r\nERROR\r\n')


threading.Thread(target=serve, daemon=True).start()
for line in sys.stdin:
    parts = line.strip().split(' ', 1)
    if len(parts) == 2 and parts[0].startswith('+'):
        with lock:
            index = max(messages, default=0) + 1
            messages[index] = [parts[0], parts[1], time.strftime('%y/%m/%d,%H:%M:%S+00'), True]
os.unlink(LINK)
