# Generator of the data tables (Assets/Data/<Table>.bytes) in the binary format that
# src/StructReader.cs reads: Int32 record count, then each record field by field (layout taken
# from StructReader itself by sr.py). Rows are dicts {field: value}; missing fields are zero.
import struct, json, os, sys
sys.path.insert(0, os.path.dirname(__file__))
import sr
S, A = sr.parse()
FMT = {'byte':'<B','sbyte':'<b','ushort':'<H','short':'<h','uint':'<I','int':'<i','float':'<f',
       'double':'<d','ulong':'<Q','long':'<q','bool':'<?'}
def rec(st, row):
    out = b''
    for name, kind, t, n, decl in S[st]:
        v = row.get(name)
        def one(x):
            if kind == 'prim': return struct.pack(FMT[t], x or 0)
            if kind == 'str':
                b = (x or '').encode('utf-16-le'); return struct.pack('<H', len(b)) + b
            return rec(t, x or {})
        if n:
            v = list(v or [])
            v += [None] * (n - len(v))
            out += b''.join(one(x) for x in v[:n])
        else:
            out += one(v)
    return out
def table(st, rows):
    return struct.pack('<i', len(rows)) + b''.join(rec(st, r) for r in rows)

OUT = os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', '..', 'Assets', 'Data')
os.makedirs(OUT, exist_ok=True)
def write(name, st, rows):
    open(os.path.join(OUT, name + '.bytes'), 'wb').write(table(st, rows))

# ---- the rows ---------------------------------------------------------------------------
import rows as R
for name, st, rows in R.TABLES:
    write(name, st, rows)
open(os.path.join(OUT, 'Notice.txt'), 'w', encoding='utf-8').write(json.dumps(R.NOTICE, ensure_ascii=False, indent=1))
print('wrote', len(R.TABLES), 'tables to', OUT)
