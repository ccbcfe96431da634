#!/usr/bin/env python3
# Stand-in for the vendor's web servers that ALMELIX posts to: the support server
# (/almelix20_automatic/support.php) and the licence server (/almelix20_automatic/
# registration/200activate.php, 200demo.php, 200register.php). Run on this machine only:
#     python3 stubs/server/server.py PORT STOREDIR
# and point the program at it with the line "server=http://127.0.0.1:PORT" in server.cfg in
# its working directory. Every request it gets is stored as delivered in STOREDIR
# (NNN-<page>.txt, the decoded form fields); a support request with a message is answered
# "Success". The licence server always refuses: activation LICENCE_INVALID, demo INVALID LOGIN,
# registration REFUSED.
import os
import sys
import urllib.parse
from http.server import BaseHTTPRequestHandler, HTTPServer

REFUSALS = {"200activate.php": "LICENCE_INVALID", "200demo.php": "INVALID LOGIN",
            "200register.php": "REFUSED"}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        page = self.path.rsplit("/", 1)[-1]
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if page != "support.php" and page not in REFUSALS:
            return self.answer(404, "Not Found")
        fields = urllib.parse.parse_qs(body.decode("utf-8").strip(), keep_blank_values=True)
        store = self.server.store
        count = len(os.listdir(store)) + 1
        with open(os.path.join(store, "%03d-%s.txt" % (count, page)), "w") as f:
            for name in fields:
                f.write("%s: %s\n" % (name, "\n".join(fields[name])))
        if page == "support.php":
            self.answer(200, "Success" if fields.get("message") else "Missing message")
        else:
            self.answer(200, REFUSALS[page])

    def answer(self, code, text):
        data = text.encode("ascii")
        self.send_response(code)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.store = sys.argv[2] if len(sys.argv) > 2 else "."
    os.makedirs(server.store, exist_ok=True)
    server.serve_forever()
