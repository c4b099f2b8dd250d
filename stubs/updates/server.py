#!/usr/bin/env python3
# Stand-in for the update server, which can't be had here; not the real server.
# Answers a GET with the file under FOLDER that the request's path names, the proxy form
# "GET http://host/path" included, and 404 where there is none. PrisaZa reaches it through
# http_proxy=http://127.0.0.1:PORT, so the address in its code stays as it is.
# Usage: python3 stubs/updates/server.py PORT FOLDER
import http.server
import os
import sys
import urllib.parse


class Gestore(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        percorso = os.path.join(sys.argv[2], urllib.parse.urlsplit(self.path).path.lstrip("/"))
        if not os.path.isfile(percorso):
            self.send_error(404)
            return
        with open(percorso, "rb") as f:
            dati = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(dati)))
        self.end_headers()
        self.wfile.write(dati)


http.server.HTTPServer(("127.0.0.1", int(sys.argv[1])), Gestore).serve_forever()
