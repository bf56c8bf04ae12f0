#!/usr/bin/env python3
"""Stand-in for the golfer API service (another program): only what the back office calls.

POST /MsgGolfers/SendMessage, form fields MsgFrom, MsgToList (comma-separated golfer ids), Message,
IsMessagesFromGolfer, IsMessagesToGolfer: stores the message once for each golfer in the table
GF_Messages of the app's SQLite database and answers a JSON status.

Usage: golfer_api.py DB_PATH PORT   (listens on 127.0.0.1)
"""
import json
import sqlite3
import sys
from datetime import datetime, timezone
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

DB = sys.argv[1]


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, body):
        data = json.dumps(body).encode()
        self.send_response(code)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        if self.path.rstrip("/") != "/MsgGolfers/SendMessage":
            return self.answer(404, {"Status": 0, "Error": "Not found."})
        length = int(self.headers.get("Content-Length") or 0)
        form = {k: v[0] for k, v in parse_qs(self.rfile.read(length).decode()).items()}
        try:
            sender = int(form.get("MsgFrom", ""))
            golfers = [int(g) for g in form.get("MsgToList", "").split(",") if g.strip()]
            flags = [1 if form.get(k, "0") in ("1", "true", "True") else 0 for k in ("IsMessagesFromGolfer", "IsMessagesToGolfer")]
        except ValueError:
            return self.answer(400, {"Status": 0, "Error": "MsgFrom and MsgToList must be ids."})
        if not golfers or not form.get("Message"):
            return self.answer(400, {"Status": 0, "Error": "No golfer or no message."})
        now = datetime.now(timezone.utc).strftime("%Y-%m-%d %H:%M:%S")
        with sqlite3.connect(DB) as db:
            db.executemany("INSERT INTO GF_Messages (MsgFrom, MsgTo, Message, IsMessagesFromGolfer, IsMessagesToGolfer, CreatedDate)"
                           " VALUES (?, ?, ?, ?, ?, ?)", [(sender, g, form["Message"], flags[0], flags[1], now) for g in golfers])
        self.answer(200, {"Status": 1, "Message": "Message sent.", "Count": len(golfers)})

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), Handler).serve_forever()
