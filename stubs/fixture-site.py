#!/usr/bin/env python3
# Stand-in for the fixture site www.fenerbahce.org: answers as an HTTP proxy with the page that
# Default.aspx.cs parses, one table row a match of the fixture file. Usage: fixture-site.py FILE PORT
import http.server, sys

fixture, port = sys.argv[1], int(sys.argv[2])

class FixturePage(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        rows = ""
        for line in open(fixture, encoding="utf-8").read().splitlines():
            if line.strip():
                cells = "".join('<td class="f1">%s</td>\r\n' % cell for cell in line.split("\t"))
                rows += "<tr>\r\n" + cells + "</tr>\r\n"
        body = ("<html><body><table>\r\n" + rows + "</table></body></html>\r\n").encode("utf-8")
        self.send_response(200)
        self.end_headers()
        self.wfile.write(body)

http.server.HTTPServer(("127.0.0.1", port), FixturePage).serve_forever()
