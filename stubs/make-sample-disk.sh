#!/bin/sh
# Stands in for the machine's disks: makes a disk image (an MBR with one FAT32 partition) holding
# folders and small pictures, some of them deleted, with Debian's dosfstools and mtools.
# Use: stubs/make-sample-disk.sh /tmp/sample.img, then run the program with DATARECOVERY_DISKS=/tmp/sample.img
set -e
img=${1:-sample-disk.img}
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
python3 - "$img" "$tmp" <<'PY'
import struct, sys, zlib
img, d = sys.argv[1], sys.argv[2]
sectors = 80000  # 40 MB partition at 1 MB: enough clusters of 512 bytes for FAT32
with open(img, "wb") as f:
    f.truncate((2048 + sectors) * 512)
    f.seek(446)
    f.write(struct.pack("<B3xB3xII", 0x80, 0x0C, 2048, sectors) + bytes(48) + b"\x55\xaa")
def png(name, w, h, k):
    rows = b"".join(b"\0" + bytes((x * k + y * 3) & 255 for x in range(w * 3)) for y in range(h))
    chunk = lambda t, c: struct.pack(">I", len(c)) + t + c + struct.pack(">I", zlib.crc32(t + c))
    open(d + "/" + name, "wb").write(b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", w, h, 8, 2, 0, 0, 0))
        + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b""))
def bmp(name, w, h):
    data = bytes((x * 7 + y) & 255 for y in range(h) for x in range(w * 3))
    open(d + "/" + name, "wb").write(b"BM" + struct.pack("<IHHIIiiHHIIiiII", 54 + len(data), 0, 0, 54, 40, w, h, 1, 24, 0, len(data), 2835, 2835, 0, 0) + data)
jpg = bytes.fromhex("ffd8ffe000104a46494600010100000100010000ffdb0043001b12141714111b1716171e1c1b2028422b28252528513a3d3042605565645f555d5b6a7899816a7190735b5d85b586909ea3abadab6780bcc9baa6c799a8aba4ffc0000b080008000801011100ffc40014000100000000000000000000000000000001ffc40014100100000000000000000000000000000000ffda0008010100003f001fffd9")
for n in ("IMG_0001.JPG", "IMG_0002.JPG", "Beach at sunset.jpg"):
    open(d + "/" + n, "wb").write(jpg)
open(d + "/tiny.gif", "wb").write(bytes.fromhex("47494638396101000100800000000000ffffff21f90401000000002c00000000010001000002024401003b"))
png("Mountains.png", 200, 150, 5)
png("Lake.png", 120, 90, 11)
bmp("Family portrait.bmp", 64, 48)
PY
mkfs.vfat -F 32 -s 1 -n SAMPLE --offset 2048 "$img" 40000 >/dev/null
export MTOOLS_SKIP_CHECK=1
i="$img@@1M"
mmd -i "$i" ::/DCIM ::/DCIM/100PHOTO ::/Pictures ::/Pictures/Holiday
mcopy -i "$i" "$tmp/IMG_0001.JPG" "$tmp/IMG_0002.JPG" "$tmp/tiny.gif" ::/DCIM/100PHOTO/
mcopy -i "$i" "$tmp/Beach at sunset.jpg" "$tmp/Mountains.png" "$tmp/Lake.png" ::/Pictures/Holiday/
mcopy -i "$i" "$tmp/Family portrait.bmp" ::/Pictures/
mdel -i "$i" ::/DCIM/100PHOTO/IMG_0002.JPG "::/Pictures/Holiday/Mountains.png"
echo "$img"
