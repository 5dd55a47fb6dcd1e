#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server, which cannot be had on these machines.

A small TDS server over SQLite, for the project's System.Data.SqlClient code under Mono:
PRELOGIN (no encryption), LOGIN7 (one user and password, given at start), SQL batches and
RPC sp_executesql, results as column metadata, rows and DONE tokens, errors as ERROR tokens.
Each database (the login's Initial Catalog) is one SQLite file DIR/<database>.db. Only what
SQLite does not take of the project's T-SQL is bent: sys.tables, scope_identity(), getdate()
and the IDENTITY column with its primary key.

    python3 tds_server.py --port 14330 --data DIR --user sa --password secret
"""
import argparse
import datetime
import os
import re
import socketserver
import sqlite3
import struct

# packet types
SQL_BATCH, RPC, REPLY, ATTENTION, LOGIN7, PRELOGIN = 0x01, 0x03, 0x04, 0x06, 0x10, 0x12
# tokens
COLMETADATA, ROW, ERROR, LOGINACK, ENVCHANGE, RETURNSTATUS = 0x81, 0xD1, 0xAA, 0xAD, 0xE3, 0x79
DONE, DONEPROC, DONEINPROC = 0xFD, 0xFE, 0xFF
DONE_MORE, DONE_ERROR, DONE_COUNT, DONE_ATTN = 0x01, 0x02, 0x10, 0x20
# data types
INTN, FLTN, BITN, DATETIMN, NVARCHAR = 0x26, 0x6D, 0x68, 0x6F, 0xE7
FIXED = {0x30: ('<B', 1), 0x34: ('<h', 2), 0x38: ('<i', 4), 0x7F: ('<q', 8), 0x3E: ('<d', 8),
         0x3B: ('<f', 4), 0x32: ('<B', 1)}
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # SQL_Latin1_General_CP1_CI_AS
EPOCH = datetime.datetime(1900, 1, 1)


def b_varchar(text):
    data = text.encode('utf-16-le')
    return bytes([len(text)]) + data


def us_varchar(text):
    data = text.encode('utf-16-le')
    return struct.pack('<H', len(text)) + data


def done(token, status, count=0, cur_cmd=0):
    return struct.pack('<BHHQ', token, status, cur_cmd, count)


def error_token(number, message, severity=16, state=1):
    body = struct.pack('<iBB', number, state, severity) + us_varchar(message) + b_varchar('tds_server') \
        + b_varchar('') + struct.pack('<i', 1)
    return struct.pack('<BH', ERROR, len(body)) + body


def env_change(kind, new, old):
    body = bytes([kind]) + new + old
    return struct.pack('<BH', ENVCHANGE, len(body)) + body


class Reader:
    """Reads the values of a TDS message in order."""

    def __init__(self, data):
        self.data, self.pos = data, 0

    def take(self, count):
        chunk = self.data[self.pos:self.pos + count]
        self.pos += count
        return chunk

    def unpack(self, fmt):
        return struct.unpack(fmt, self.take(struct.calcsize(fmt)))[0]

    def b_varchar(self):
        return self.take(self.unpack('<B') * 2).decode('utf-16-le')

    def skip_all_headers(self):
        self.take(self.unpack('<I') - 4)

    def type_info(self):
        kind = self.unpack('<B')
        info = {'type': kind}
        if kind in (INTN, FLTN, BITN, DATETIMN):
            info['size'] = self.unpack('<B')
        elif kind in (NVARCHAR, 0xA7, 0xEF, 0xAF):
            info['size'] = self.unpack('<H')
            self.take(5)
        elif kind in (0xA5, 0xAD):
            info['size'] = self.unpack('<H')
        elif kind in (0x6A, 0x6C):
            info['size'] = self.unpack('<B')
            info['precision'], info['scale'] = self.unpack('<B'), self.unpack('<B')
        elif kind not in FIXED:
            raise ValueError('parameter type 0x%02x is not supported' % kind)
        return info

    def value(self, info):
        kind = info['type']
        if kind in FIXED:
            fmt, size = FIXED[kind]
            return struct.unpack(fmt, self.take(size))[0]
        if kind in (NVARCHAR, 0xA7, 0xEF, 0xAF, 0xA5, 0xAD):
            if info['size'] == 0xFFFF:
                raw = self.plp()
            else:
                length = self.unpack('<H')
                raw = None if length == 0xFFFF else self.take(length)
            if raw is None:
                return None
            if kind in (NVARCHAR, 0xEF):
                return raw.decode('utf-16-le')
            return raw.decode('latin-1') if kind in (0xA7, 0xAF) else raw
        length = self.unpack('<B')
        if length == 0:
            return None
        raw = self.take(length)
        if kind == INTN:
            return int.from_bytes(raw, 'little', signed=True)
        if kind == FLTN:
            return struct.unpack('<d' if length == 8 else '<f', raw)[0]
        if kind == BITN:
            return raw[0]
        if kind == DATETIMN:
            if length == 8:
                days, ticks = struct.unpack('<iI', raw)
                moment = EPOCH + datetime.timedelta(days=days, milliseconds=ticks * 10 / 3)
            else:
                days, minutes = struct.unpack('<HH', raw)
                moment = EPOCH + datetime.timedelta(days=days, minutes=minutes)
            return moment.strftime('%Y-%m-%d %H:%M:%S.%f')[:23]
        # decimal and numeric
        sign, number = raw[0], int.from_bytes(raw[1:], 'little')
        number = number / (10 ** info['scale'])
        return number if sign else -number

    def plp(self):
        total = self.unpack('<Q')
        if total == 0xFFFFFFFFFFFFFFFF:
            return None
        parts = []
        while True:
            length = self.unpack('<I')
            if length == 0:
                return b''.join(parts)
            parts.append(self.take(length))


def to_sqlite(sql):
    """Bends the T-SQL that SQLite does not take."""
    sql = re.sub(r'\bsys\.tables\b', "(SELECT name FROM sqlite_master WHERE type = 'table')", sql, flags=re.I)
    sql = re.sub(r'\bscope_identity\(\)', 'last_insert_rowid()', sql, flags=re.I)
    sql = re.sub(r'\bgetdate\(\)', "strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')", sql, flags=re.I)
    identity = r'(\[\w+\])\s+\w+\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s+NOT NULL'
    if re.search(identity, sql, flags=re.I):
        sql = re.sub(identity, r'\1 INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL', sql, flags=re.I)
        sql = re.sub(r',\s*CONSTRAINT\s+\[[^\]]*\]\s+PRIMARY KEY\s*\([^)]*\)', '', sql, flags=re.I)
    return sql


def split_statements(sql):
    statements, current = [], ''
    for part in sql.split(';'):
        current += part + ';'
        if sqlite3.complete_statement(current):
            if current.strip(' \t\r\n;'):
                statements.append(current)
            current = ''
    if current.strip(' \t\r\n;'):
        statements.append(current)
    return statements


def column_type(values):
    """TYPE_INFO of a result column, from the values it holds."""
    present = [v for v in values if v is not None]
    if present and all(isinstance(v, int) for v in present):
        if all(-2 ** 31 <= v < 2 ** 31 for v in present):
            return bytes([INTN, 4]), 4
        return bytes([INTN, 8]), 8
    if present and all(isinstance(v, (int, float)) for v in present):
        return bytes([FLTN, 8]), 'float'
    return bytes([NVARCHAR]) + struct.pack('<H', 8000) + COLLATION, 'text'


def column_value(value, kind):
    if kind == 'text':
        if value is None:
            return b'\xff\xff'
        data = str(value).encode('utf-16-le')
        return struct.pack('<H', len(data)) + data
    if value is None:
        return b'\x00'
    if kind == 'float':
        return b'\x08' + struct.pack('<d', float(value))
    return bytes([kind]) + int(value).to_bytes(kind, 'little', signed=True)


def result_set(names, rows):
    columns = list(zip(*rows)) if rows else [[] for _ in names]
    types = [column_type(values) for values in columns]
    out = bytearray(struct.pack('<BH', COLMETADATA, len(names)))
    for name, (info, _) in zip(names, types):
        out += struct.pack('<IH', 0, 0x0001) + info + b_varchar(name)
    for row in rows:
        out.append(ROW)
        for value, (_, kind) in zip(row, types):
            out += column_value(value, kind)
    return bytes(out)


class Handler(socketserver.BaseRequestHandler):
    packet_size = 4096
    db = None

    def handle(self):
        try:
            while True:
                kind, message = self.read_message()
                if kind is None:
                    return
                if kind == PRELOGIN:
                    self.send(self.prelogin())
                elif kind == LOGIN7:
                    if not self.login(message):
                        return
                elif kind == SQL_BATCH:
                    reader = Reader(message)
                    reader.skip_all_headers()
                    self.send(self.run(reader.data[reader.pos:].decode('utf-16-le'), {}, DONE))
                elif kind == RPC:
                    self.send(self.rpc(message))
                elif kind == ATTENTION:
                    self.send(done(DONE, DONE_ATTN))
                else:
                    self.send(error_token(50000, 'TDS message type 0x%02x is not supported' % kind)
                              + done(DONE, DONE_ERROR))
        except (ConnectionError, OSError):
            return
        finally:
            if self.db is not None:
                self.db.close()

    def read_message(self):
        message, kind = b'', None
        while True:
            header = self.recv_exact(8)
            if header is None:
                return None, None
            kind, status, length = struct.unpack('>BBH', header[:4])
            message += self.recv_exact(length - 8) or b''
            if status & 0x01:
                return kind, message

    def recv_exact(self, count):
        data = b''
        while len(data) < count:
            chunk = self.request.recv(count - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, payload):
        size = self.packet_size - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b'']
        for number, chunk in enumerate(chunks):
            status = 0x01 if number == len(chunks) - 1 else 0x00
            self.request.sendall(struct.pack('>BBHHBB', REPLY, status, len(chunk) + 8, 0, (number + 1) % 256, 0) + chunk)

    @staticmethod
    def prelogin():
        options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])), (0x01, bytes([0x02])), (0x02, b'\x00'),
                   (0x03, b''), (0x04, b'\x00')]
        offset = len(options) * 5 + 1
        head, body = b'', b''
        for token, data in options:
            head += struct.pack('>BHH', token, offset + len(body), len(data))
            body += data
        return head + b'\xff' + body

    def login(self, message):
        version = message[4:8]
        self.packet_size = struct.unpack('<I', message[8:12])[0] or 4096

        def field(at):
            offset, length = struct.unpack('<HH', message[at:at + 4])
            return message[offset:offset + length * 2]

        user = field(40).decode('utf-16-le')
        password = bytes((((b ^ 0xA5) << 4) & 0xF0) | ((b ^ 0xA5) >> 4) for b in field(44)).decode('utf-16-le')
        database = field(68).decode('utf-16-le') or 'master'
        if user != self.server.user or password != self.server.password:
            self.send(error_token(18456, "Login failed for user '%s'." % user, severity=14)
                      + done(DONE, DONE_ERROR))
            return False
        if not re.match(r'^[\w .-]+$', database):
            self.send(error_token(4060, 'Cannot open database "%s" requested by the login.' % database, 11)
                      + done(DONE, DONE_ERROR))
            return False
        self.db = sqlite3.connect(os.path.join(self.server.data, database + '.db'), timeout=30,
                                  isolation_level=None, check_same_thread=False)
        ack = bytes([1]) + version[::-1] + b_varchar('Microsoft SQL Server') + bytes([15, 0, 0x07, 0xD0])
        size = str(self.packet_size)
        self.send(env_change(1, b_varchar(database), b_varchar('master'))
                  + env_change(7, bytes([5]) + COLLATION, b'\x00')
                  + env_change(4, b_varchar(size), b_varchar(size))
                  + struct.pack('<BH', LOGINACK, len(ack)) + ack
                  + done(DONE, 0))
        return True

    def rpc(self, message):
        reader = Reader(message)
        reader.skip_all_headers()
        name_length = reader.unpack('<H')
        if name_length == 0xFFFF:
            proc = reader.unpack('<H')
            name = 'sp_executesql' if proc == 10 else str(proc)
        else:
            name = reader.take(name_length * 2).decode('utf-16-le')
        reader.take(2)
        if name.lower() != 'sp_executesql':
            return error_token(2812, "Could not find stored procedure '%s'." % name) + done(DONEPROC, DONE_ERROR)
        values = []
        while reader.pos < len(reader.data):
            param = reader.b_varchar()
            reader.take(1)
            values.append((param, reader.value(reader.type_info())))
        statement = values[0][1]
        params = {param.lstrip('@'): value for param, value in values[2:]}
        return self.run(statement, params, DONEINPROC) + struct.pack('<Bi', RETURNSTATUS, 0) + done(DONEPROC, 0)

    def run(self, sql, params, done_token):
        out = b''
        statements = split_statements(to_sqlite(sql))
        for number, statement in enumerate(statements):
            last = number == len(statements) - 1 and done_token == DONE
            more = 0 if last else DONE_MORE
            try:
                cursor = self.db.execute(statement, params)
                if cursor.description is not None:
                    rows = cursor.fetchall()
                    out += result_set([d[0] for d in cursor.description], rows)
                    out += done(done_token, more | DONE_COUNT, len(rows), 0xC1)
                elif cursor.rowcount >= 0:
                    out += done(done_token, more | DONE_COUNT, cursor.rowcount)
                else:
                    out += done(done_token, more)
            except (sqlite3.Error, ValueError) as exc:
                more = 0 if done_token == DONE else DONE_MORE
                return out + error_token(50000, str(exc)) + done(done_token, DONE_ERROR | more)
        return out or done(done_token, 0)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    parser = argparse.ArgumentParser(description='SQL Server stand-in: a TDS server over SQLite')
    parser.add_argument('--host', default='127.0.0.1')
    parser.add_argument('--port', type=int, default=1433)
    parser.add_argument('--data', required=True, help='folder of the SQLite files, one per database')
    parser.add_argument('--user', required=True)
    parser.add_argument('--password', required=True)
    args = parser.parse_args()
    os.makedirs(args.data, exist_ok=True)
    server = Server((args.host, args.port), Handler)
    server.user, server.password, server.data = args.user, args.password, args.data
    server.serve_forever()


if __name__ == '__main__':
    main()
