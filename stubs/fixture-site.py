#!/usr/bin/env python3
# Stand-in for the fixture site www.fenerbahce.org: an HTTP server on 127.0.0.1 that answers
# as a proxy with the page that Default.aspx.cs parses, one table row a line of the fixture file
# (tab-separated: date yyyy-MM-dd HH:mm, home team, score or "-", away team).
# Usage: fixture-site.py FIXTURE-FILE PORT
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
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

http.server.HTTPServer(("127.0.0.1", port), FixturePage).serve_forever()
