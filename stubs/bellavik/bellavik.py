#!/usr/bin/env python3
# STAND-IN for the BellaVik wireless camera transmitter's web configuration (a device that
# cannot be had here). Serves HTTP on 127.0.0.1:PORT, accepts the two configuration POSTs
# that wt1c.BellaVik.bellavik sends (/image-transfer-configuration-save and
# /network-configuration-save), and records the form fields it got as one JSON line per
# request ({"page": ..., "fields": {...}}) appended to RECORDFILE.
# Usage: python3 stubs/bellavik/bellavik.py PORT RECORDFILE
import json, sys, urllib.parse
from http.server import HTTPServer, BaseHTTPRequestHandler

PAGES = ("image-transfer-configuration-save", "network-configuration-save")

class Device(BaseHTTPRequestHandler):
    def do_POST(self):
        page = self.path.strip("/")
        length = int(self.headers.get("Content-Length", "0"))
        body = self.rfile.read(length).decode("utf-8")
        if page not in PAGES:
            self.send_error(404)
            return
        fields = dict(urllib.parse.parse_qsl(body.strip(), keep_blank_values=True))
        with open(sys.argv[2], "a") as record:
            record.write(json.dumps({"page": page, "fields": fields}) + "\n")
        reply = b"<html><body>Settings saved.</body></html>"
        self.send_response(200)
        self.send_header("Content-Type", "text/html")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    def log_message(self, *args):
        pass

HTTPServer(("127.0.0.1", int(sys.argv[1])), Device).serve_forever()
