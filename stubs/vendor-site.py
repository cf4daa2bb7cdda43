#!/usr/bin/env python3
"""Stand-in for the vendor's web service (update check, activation, purchase page), on 127.0.0.1.
Usage: vendor-site.py [port [release-list]]; port also from VENDOR_SITE_PORT (0: any free one).
Prints its address, then serves:
  GET /system/CheckForUpdates?version=<Product>_<Version>: the newest version of that product in
      the release list (lines "Product Version", default releases.txt beside this file), empty when unknown.
  /system/Activate: always refuses (403); it never hands out a licence.
  /buy: a plain page."""
import os, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlparse, parse_qs

port = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get("VENDOR_SITE_PORT", "8765"))
releases = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "releases.txt")


def newest(product):
    versions = [v for p, v in (l.split() for l in open(releases) if len(l.split()) == 2) if p == product]
    return max(versions, key=lambda v: [int(x) for x in v.split(".")], default="")


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, text):
        body = text.encode()
        self.send_response(status)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        url = urlparse(self.path)
        if url.path == "/system/CheckForUpdates":
            self.answer(200, newest(parse_qs(url.query).get("version", [""])[0].rpartition("_")[0]))
        elif url.path == "/system/Activate":
            self.do_POST()
        elif url.path in ("/", "/buy"):
            self.answer(200, "Local stand-in of the vendor's site: nothing can be bought here.")
        else:
            self.answer(404, "Not found")

    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length") or 0))
        self.answer(403, "The activation service (local stand-in) refused the code.")


server = HTTPServer(("127.0.0.1", port), Handler)
print("http://127.0.0.1:%d" % server.server_port, flush=True)
server.serve_forever()
