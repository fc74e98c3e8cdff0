"""SMTP server of the mail tests: Debian's python3-aiosmtpd on 127.0.0.1, with STARTTLS (a
throwaway self-signed certificate) and AUTH that takes only the given login.

Usage: /usr/bin/python3 smtp_server.py PORT FOLDER USER PASSWORD
Each message received is written to FOLDER as N.json: envelope recipients, To, Cc, subject and
body, decoded. It prints "ready" once it listens, and stops when its standard input closes.
"""
import email, email.policy, json, os, ssl, subprocess, sys

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult

port, folder, user, password = int(sys.argv[1]), sys.argv[2], sys.argv[3], sys.argv[4]
cert, key = os.path.join(folder, "cert.pem"), os.path.join(folder, "key.pem")
subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "1",
                "-subj", "/CN=127.0.0.1", "-keyout", key, "-out", cert], check=True, capture_output=True)
context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
# Mono's client fails the handshake at the default security level.
context.set_ciphers("DEFAULT:@SECLEVEL=0")
context.load_cert_chain(cert, key)


class Handler:
    count = 0

    async def handle_DATA(self, server, session, envelope):
        msg = email.message_from_bytes(envelope.original_content or envelope.content, policy=email.policy.default)
        body = msg.get_body(("html", "plain"))
        Handler.count += 1
        path = os.path.join(folder, "%d.json" % Handler.count)
        with open(path + ".tmp", "w", encoding="utf-8") as f:
            json.dump({"rcpt": envelope.rcpt_tos, "to": str(msg["To"] or ""), "cc": str(msg["Cc"] or ""),
                       "subject": str(msg["Subject"] or ""), "body": body.get_content() if body else "",
                       "tls": session.ssl is not None, "auth": bool(session.authenticated)}, f)
        os.rename(path + ".tmp", path)
        return "250 OK"


def authenticator(server, session, envelope, mechanism, auth_data):
    ok = auth_data.login.decode() == user and auth_data.password.decode() == password
    # aiosmtpd 1.4 answers a failed login only when handled is False.
    return AuthResult(success=ok, handled=False)


controller = Controller(Handler(), hostname="127.0.0.1", port=port, tls_context=context,
                        authenticator=authenticator, auth_require_tls=True)
controller.start()
print("ready", flush=True)
sys.stdin.read()
controller.stop()
