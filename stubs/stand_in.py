"""Stand-in for the two outside systems that the service calls and that can't be had here:
the Juspay payment gateway (mandate execution, setting juspay_endpoint) and the insurer's
policy administration system (settings createMandateUpdate, collectPremium, IssueQuote,
IssuePolicy). It listens on 127.0.0.1:8086 at the paths that App.config names and keeps
what it is told in memory. Run: python3 stubs/stand_in.py"""
import itertools
import json
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

orders = set()      # order ids the gateway has taken
mandates = {}       # proposal number -> debit status, date and amount
collections = {}    # proposal number -> collection number
quotes = set()      # proposal numbers with an issued quote
numbers = itertools.count(1)


def refuse(code, message_code, description):
    return {"response": {"responseCode": code, "responseMessage": "Failure",
                         "messages": [{"messageCode": message_code, "messageType": "E",
                                       "messageDescription": description}]}}


def accept(message, **fields):
    return dict(fields, response={"responseCode": "200", "responseMessage": message})


def mandate_execution(req, headers):
    order = req.get("order") or {}
    missing = [name for name in ("version", "x-merchantid", "Authorization") if not headers.get(name)]
    missing += [name for name, value in (("mandate_id", req.get("mandate_id")), ("order.order_id", order.get("order_id")),
                                         ("order.amount", order.get("amount"))) if not value]
    if missing:
        return 400, {"status": "error", "error_code": "MISSING_PARAMETER", "error_message": "Missing " + ", ".join(missing)}
    if order["order_id"] in orders:
        return 400, {"status": "error", "error_code": "DUPLICATE_ORDER_ID", "error_message": "Order id already exists"}
    orders.add(order["order_id"])
    return 200, {"order_id": order["order_id"], "txn_id": headers["x-merchantid"] + "-" + order["order_id"] + "-1",
                 "status": "PENDING_VBV"}


def create_mandate_update(req):
    proposal = req.get("proposalNumber")
    if not proposal:
        return refuse("400", "PROPOSAL_REQUIRED", "proposalNumber is required")
    mandates[proposal] = {key: req.get(key) for key in ("debitStatus", "debitDate", "debitAmount")}
    return accept("Mandate updated", **req)


def collect_premium(req):
    payment = req.get("colPayment") or {}
    proposal = payment.get("proposalNumber")
    if proposal not in mandates:
        return refuse("400", "MANDATE_NOT_FOUND", "No mandate recorded for proposal %s" % proposal)
    if float(payment.get("toBeCollectedAmount") or 0) <= 0:
        return refuse("400", "INVALID_AMOUNT", "Amount must be above 0")
    collections[proposal] = "COL%08d" % next(numbers)
    return accept("Premium collected", proposalNumber=proposal, collectionNumber=collections[proposal],
                  receiptAmount=payment["toBeCollectedAmount"])


def issue_quote(req):
    proposal = req.get("proposalNumber")
    if proposal not in collections:
        return refuse("400", "PREMIUM_NOT_COLLECTED", "No premium collected for proposal %s" % proposal)
    quotes.add(proposal)
    return accept("Quote issued", proposalNumber=proposal)


def issue_policy(req):
    proposal = req.get("proposalNumber")
    if proposal not in quotes:
        return refuse("400", "QUOTE_NOT_ISSUED", "No quote issued for proposal %s" % proposal)
    return accept("Policy issued", proposalNumber=proposal, policyNumber="POL%08d" % next(numbers))


POLICY_SYSTEM = {"/createMandateUpdate": create_mandate_update, "/collectPremium": collect_premium,
                 "/issueQuote": issue_quote, "/issuePolicy": issue_policy}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        req = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        if self.path == "/txns":
            status, body = mandate_execution(req, self.headers)
        elif self.path in POLICY_SYSTEM:
            status, body = 200, POLICY_SYSTEM[self.path](req)
        else:
            status, body = 404, {"error": "Not Found"}
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", 8086), Handler).serve_forever()
