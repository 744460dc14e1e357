# Parses src/StructReader.cs into record layouts: {StructType: [(field, kind, type, count)]}
import re, json, os, sys
SRC = os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', '..', 'src', 'StructReader.cs')
RT = {'Byte':'byte','SByte':'sbyte','UInt16':'ushort','Int16':'short','UInt32':'uint','Int32':'int',
      'Single':'float','Double':'double','UInt64':'ulong','Int64':'long','Boolean':'bool'}
def parse():
    txt = open(SRC, encoding='utf-8-sig').read()
    meths = {}   # method name -> (struct, fields)
    cur = None
    arrays = {}  # field -> (type, count) pending
    for line in txt.splitlines():
        s = line.strip()
        m = re.match(r'public static void (Reads?\w+)\(BinaryReader br, ref (\w+) sd\)', s)
        if m:
            cur = (m.group(2), []); meths[m.group(1)] = cur; arrays = {}; continue
        if re.match(r'public static', s): cur = None; continue
        if cur is None: continue
        f = cur[1]
        m = re.match(r'sd\.(\w+)\s*=\s*new (\w+)\[(\d+)\];', s)
        if m: arrays[m.group(1)] = (m.group(2), int(m.group(3))); continue
        m = re.match(r'sd\.(\w+)\[i\]\s*=\s*(?:\((\w+)\))?br\.Read(\w+)\(\);', s)
        if m:
            t, n = arrays[m.group(1)]; f.append((m.group(1), 'prim', RT[m.group(3)], n, m.group(2) or t)); continue
        m = re.match(r'(Reads?\w+)\(br, ref sd\.(\w+)\[i\]\);', s)
        if m:
            t, n = arrays[m.group(2)]; f.append((m.group(2), 'rec', m.group(1), n, t)); continue
        m = re.match(r'(Reads?\w+)\(br, ref sd\.(\w+)\);', s)
        if m: f.append((m.group(2), 'rec', m.group(1), 0, None)); continue
        m = re.match(r'sd\.(\w+)\s*=\s*(?:\(([\w.]+)\))?br\.Read(\w+)\(\);', s)
        if m: f.append((m.group(1), 'prim', RT[m.group(3)], 0, m.group(2) or RT[m.group(3)])); continue
        m = re.match(r'sd\.(\w+) = System.Text.Encoding.Unicode.GetString\(temps\);', s)
        if m: f.append((m.group(1), 'str', 'string', 0, 'string')); continue
    for k, (st, f) in meths.items():
        for i, x in enumerate(f):
            if x[1] == 'rec':
                f[i] = (x[0], 'rec', meths[x[2]][0], x[3], meths[x[2]][0])
    arr = {}
    for m in re.finditer(r'public static (\w+)\[\] (Reads?\w+Array)\(byte\[\] tdata\)', txt):
        arr[m.group(2)] = m.group(1)
    structs = {}
    for k, (st, f) in meths.items(): structs[st] = f
    return structs, arr
if __name__ == '__main__':
    s, a = parse()
    if len(sys.argv) > 1:
        for n in sys.argv[1:]:
            print(n, s.get(n))
    else:
        print(len(s), 'structs', len(a), 'arrays')
