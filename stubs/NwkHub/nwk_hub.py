#!/usr/bin/env python3
"""Stand-in for an NWK hub and the QS devices behind it, for running 063 (QS Flash Tool) here.

It opens a pseudo-terminal pair, prints the slave's path (the "serial port" to hand the tool) on
its first line, and answers the hub's text protocol as NwkSerialComm, DeviceManager and
QsFirmwareUpdate expect it: handshake, discovery, reset to boot, boot revision, S-record transfer
with per-device acknowledgement, and the FW_UPDATE mastership commands. A device in boot checks
each record's checksum and acknowledges only good records; when the termination record arrives it
leaves boot and prints "FLASHED <serial> <data bytes> <lowest address> <highest address>".

Usage: nwk_hub.py [--mode HH] [--fw-update-support] SERIAL:PRODUCTID:OS_MAJ.OS_MIN:BOOT_MAJ.BOOT_MIN[:boot] ...
"""
import os
import select
import sys
import tty

FRAME_HEAD = "000000"          # frame bytes before the serial number
FRAME_MIDDLE = "0" * 16        # frame bytes between the serial number and the command
MONITORING_TYPES = range(1, 21)


class Device:
    def __init__(self, spec):
        parts = spec.split(":")
        self.serial = parts[0].upper()
        self.product_id = parts[1].upper()
        self.os_rev = [int(v) for v in parts[2].split(".")]
        self.boot_rev = [int(v) for v in parts[3].split(".")]
        self.in_boot = len(parts) > 4 and parts[4] == "boot"
        self.image = {}

    def addressed_by(self, target, designator):
        if designator == "FF":
            return target == "FFFFFFFF"
        if designator == "FE":
            return target == self.serial
        if designator == "FD":
            prefix = target
            while prefix.endswith("00"):
                prefix = prefix[:-2]
            return self.product_id.startswith(prefix)
        return False

    def frame(self, payload):
        return "~PETREL_PACKET," + FRAME_HEAD + self.serial + FRAME_MIDDLE + payload

    def handle(self, command, data):
        if command == "011B" and not self.in_boot:
            return [self.frame("011C%02X%02X%02X%02X%s" % (*self.os_rev, *self.boot_rev, self.product_id))]
        if command == "0118" and self.in_boot:
            return [self.frame("0119%02X%02X%s" % (*self.boot_rev, self.product_id))]
        if command == "0108" and not self.in_boot:
            fingerprint = "%012X" % (int(self.serial, 16) * 3)
            return [self.frame("0109%02X%02X%s00%s" % (*self.os_rev, fingerprint, "00000000" + self.serial))]
        if command == "0630":
            self.in_boot = True
            self.image = {}
            return []
        if command == "0613" and self.in_boot:
            return self.take_record(data)
        return []

    def take_record(self, data):
        # data is "0" + the record's type digit + count, address, data bytes and checksum
        record_type = data[1]
        body = bytes.fromhex(data[2:])
        if len(body) < 1 or body[0] != len(body) - 1 or (sum(body[:-1]) + body[-1]) & 0xFF != 0xFF:
            return []
        address_len = {"1": 2, "2": 3, "3": 4, "7": 4, "8": 3, "9": 2}.get(record_type, 2)
        address = int.from_bytes(body[1:1 + address_len], "big")
        if record_type in "123":
            for offset, value in enumerate(body[1 + address_len:-1]):
                self.image[address + offset] = value
        ack = self.frame("06040100" + "9A0" + record_type + "%08X" % (address if record_type in "123" else 0))
        if record_type in "789":
            self.in_boot = False
            low, high = (min(self.image), max(self.image)) if self.image else (0, 0)
            print("FLASHED %s %d %08X %08X" % (self.serial, len(self.image), low, high), flush=True)
        return [ack]


class Hub:
    def __init__(self, args):
        self.mode = "00"
        self.fw_update_support = False
        self.mastering = False
        self.devices = []
        while args:
            arg = args.pop(0)
            if arg == "--mode":
                self.mode = args.pop(0)
            elif arg == "--fw-update-support":
                self.fw_update_support = True
            else:
                self.devices.append(Device(arg))

    def answer(self, line):
        upper = line.upper()
        if upper == "#DEBUG":
            return ["~DEBUG,0,0x00000000,BOOTVERSION,01.00"]
        if upper == "#DEBUG,SKIPDATASAVES,ON":
            return ["~DEBUG,0,0x00000000,SKIPDATASAVES,ON"]
        if upper == "#DEBUG,MODE":
            return ["~DEBUG,0,0x00000000,current mode is 0x" + self.mode]
        if upper.startswith("#MONITORING,"):
            monitoring_type, state = upper.split(",")[1:3]
            types = MONITORING_TYPES if monitoring_type == "255" else [int(monitoring_type)]
            return ["~MONITORING,%d,%s" % (t, state) for t in types]
        if upper.startswith("#FW_UPDATE,"):
            return self.fw_update([p.strip() for p in upper.split(",")[1:]])
        if upper.startswith("#PETREL_PACKET,00") and len(upper) >= 31:
            target, designator, command, data = upper[17:25], upper[25:27], upper[27:31], upper[31:]
            replies = []
            for device in self.devices:
                if device.addressed_by(target, designator):
                    replies += device.handle(command, data)
            return replies
        return []

    def fw_update(self, fields):
        command = fields[0]
        if command == "0":
            return ["~FW_UPDATE,0,%d" % self.fw_update_support]
        if command == "1":
            return ["~FW_UPDATE,1," + fields[1]]
        if command == "2":
            self.mastering = True
            return ["~FW_UPDATE,2,1"]
        if command in ("8", "9"):
            self.mastering = False
        if command == "10":
            return ["~FW_UPDATE,10,%d" % self.mastering]
        return []


def main():
    hub = Hub(sys.argv[1:])
    master, slave = os.openpty()
    tty.setraw(slave)
    print(os.ttyname(slave), flush=True)
    pending = b""
    while True:
        select.select([master], [], [])
        try:
            pending += os.read(master, 4096)
        except OSError:
            continue
        while b"\r\n" in pending:
            raw, pending = pending.split(b"\r\n", 1)
            line = raw.decode("ascii", "replace").strip()
            if line:
                replies = hub.answer(line)
                if replies:
                    os.write(master, "".join(r + "\r\n" for r in replies).encode("ascii"))


if __name__ == "__main__":
    main()
