#!/usr/bin/env python3
"""Writes the C of the stand-in for Melviren.QT.dll from the DllImport declarations of the Qt
backend (Melviren.UI.Toolkit.QT): one function for every entry point it declares, with the return and parameter
types it declares. A constructor (new_*) gives a fresh handle, and another in its out IntPtr (the
base control, which belongs to it); a delete (delete_*) frees its handle; every other call writes
zero into its out parameters and answers zero. Entry points that Melviren.QT.c defines are left to it.

usage: generate.py <out.c> <Melviren.QT.c> <source folder>...  (Melviren.UI.Toolkit.QT's, and Melmedex.UI.Toolkit.Base's for its enums)"""
import os, re, sys

out_path, own_path, folders = sys.argv[1], sys.argv[2], sys.argv[3:]

# C types of the value types the declarations pass (Melmedex.UI.Toolkit.Base's Drawing structs and Padding, Melviren.UI.Toolkit.QT's Matrix).
STRUCTS = {'Point': 'int32_t v[2]', 'Size': 'int32_t v[2]', 'PointF': 'float v[2]', 'SizeF': 'float v[2]',
           'Rectangle': 'int32_t v[4]', 'Padding': 'int32_t v[4]', 'RectangleF': 'float v[4]', 'Matrix': 'float v[6]'}
PRIMITIVES = {'void': 'void', 'int': 'int32_t', 'Int32': 'int32_t', 'uint': 'uint32_t', 'ulong': 'uint64_t',
              'float': 'float', 'double': 'double', 'byte': 'uint8_t', 'char': 'uint16_t',
              'IntPtr': 'void *', 'string': 'void *', 'object': 'void *'}

sources = {}
for folder in folders:
    for root, _, files in os.walk(folder):
        for name in sorted(files):
            if name.endswith('.cs'):
                with open(os.path.join(root, name), encoding='utf-8-sig') as f:
                    sources[os.path.join(root, name)] = re.sub(r'//[^\n]*', '', f.read())
enums = {m for s in sources.values() for m in re.findall(r'\benum\s+(\w+)', s)}
delegates = {m for s in sources.values() for m in re.findall(r'\bdelegate\s+[\w.]+\s+(\w+)\s*\(', s)}
with open(own_path) as f:
    own = set(re.findall(r'^\w[\w \*]*?\b(\w+)\(', f.read(), re.M))

def split_top(text):
    parts, depth, cur = [], 0, ''
    for c in text:
        depth += c in '([' ; depth -= c in ')]'
        if c == ',' and depth == 0:
            parts.append(cur); cur = ''
        else:
            cur += c
    return [p.strip() for p in parts + [cur] if p.strip()]

def c_type(cs, marshal):
    cs = cs.split('.')[-1]
    if cs.endswith('[]') or cs in delegates or 'FunctionPtr' in marshal:
        return 'void *'
    if cs == 'bool':
        return 'uint8_t' if re.search(r'UnmanagedType\.[IU]1', marshal) else 'int32_t'
    if cs in STRUCTS:
        return cs
    if cs in enums:
        return 'int32_t'
    return PRIMITIVES[cs]

decls = {}
for text in sources.values():
    for m in re.finditer(r'\[DllImport\(\s*"Melviren\.QT\.dll"', text):
        i, depth = m.end(), 1
        while depth:
            depth += (text[i] == '(') - (text[i] == ')'); i += 1
        attr = text[m.end():i - 1]
        sig = ' '.join(text[i:text.index(';', i)].split())
        s = re.match(r'\]\s*(?:\[return:\s*([^\]]*)\]\s*)?(?:\w+ )*?extern ([\w.]+) (\w+)\s*\((.*)\)$', sig)
        entry = re.search(r'EntryPoint\s*=\s*"(\w+)"', attr)
        entry = entry.group(1) if entry else s.group(3)
        params = []
        for p in split_top(s.group(4)):
            marshal = ' '.join(re.findall(r'\[[^\]]*\]', p))
            words = re.sub(r'\[[^\]]*\]', ' ', p).split()
            params.append((c_type(words[-2], marshal), words[0] == 'out'))
        decls.setdefault(entry, (c_type(s.group(2), s.group(1) or ''), params))

lines = ['/* Written by generate.py from the DllImport declarations of Melviren.UI.Toolkit.QT at build time: do not edit. */',
         '#include "Melviren.QT.c"', '']
for name in sorted(STRUCTS):
    lines.append('typedef struct { %s; } %s;' % (STRUCTS[name], name))
for entry, (ret, params) in sorted(decls.items()):
    if entry in own:
        continue
    args = ', '.join('%s%s p%d' % (t, ' *' if out else '', i) for i, (t, out) in enumerate(params)) or 'void'
    body = ['Handle *h = qt_new();'] if entry.startswith('new_') else []
    for i, (t, out) in enumerate(params):
        if out and t == 'void *' and entry.startswith('new_'):
            body.append('*p%d = qt_new_ctrl(h);' % i)
        elif out:
            body.append('memset(p%d, 0, sizeof *p%d);' % (i, i))
    if entry.startswith('delete_'):
        body.append('qt_delete(p0);')
    if entry.startswith('new_'):
        body.append('return h;')
    elif ret != 'void':
        body.append('%s zero; memset(&zero, 0, sizeof zero); return zero;' % ret)
    lines.append('%s %s(%s) { %s }' % (ret, entry, args, ' '.join(body)))
with open(out_path, 'w') as f:
    f.write('\n'.join(lines) + '\n')
print('generate.py: %d entry points, %d of them in %s' % (len(decls), len(decls.keys() & own), os.path.basename(own_path)))
