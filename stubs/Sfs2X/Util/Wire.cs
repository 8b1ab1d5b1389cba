// This project's own wire format between the SmartFox client replacement and the stand-in
// server (the real protocol is not reproduced). Every message is one SFSObject, encoded with a
// type tag per value and framed by a 4-byte little-endian length.
//
// Tags: 0 null, 1 bool, 2 byte, 3 short, 4 int, 5 long, 6 float, 7 double, 8 utf string,
// 16 utf string array, 17 SFSArray, 18 SFSObject.
//
// Every message has "t", its kind. Shared shapes:
//   user  = {id:int, n:utf, v:vars, pid:int (player id in the room it is sent for: >0 player,
//            -1 spectator, 0 none)}
//   room  = {id, n, g (group), game:bool, hidden:bool, pw:bool (has password), mu (max users),
//            ms (max spectators), uc (user count), sc (spectator count), v:vars, ul:[user] (only
//            in roomJoin)}
//   buddy = {n, on:bool (online), blk:bool (blocked), v:vars}
//   vars  = SFSObject name -> typed value; null means the variable was deleted.
// Requests (client -> server):
//   login {n, pw, zone, p}  logout {}  ext {cmd, p, r (room id or -1)}
//   (ext with a room goes to the room's extension, else to the zone's handlers)
//   setUVars {v}  setRVars {r, v}  join {r or rn (name), pw, leave (room id or -1), spec:bool}
//   leave {r}  sub {g}  unsub {g}  pubMsg {r, msg, p?}  invReply {id, accept:bool, p?}
//   create {n, g, game, hidden, pw, mu, ms, minp, notify:bool, extId, extCls, v, join:bool, leave}
//   quickJoin {expr:[[var, op, value, logic]...], rooms:[room ids] | groups:[names], leave}
//   buddyInit {}  buddyAdd {n}  buddyRemove {n}  buddyBlock {n, blk}  buddyVars {v}
//   buddyOnline {on}  buddyMsg {n (recipient), msg, p?}
// Events (server -> client):
//   login {user, zone, groups:[names], rooms:[room], p}  loginError {msg, code}  logout {}  ext {cmd, p, r}
//   roomJoin {room}  roomJoinError {msg, code}  roomCreateError {msg, code}
//   userEnter {r, user}  userExit {r, u}  userCount {r, uc, sc}  playerSwitch {r, u, pid}
//   roomAdd {room}  roomRemove {r}  uvars {u, v}  rvars {r, v}  pubMsg {r, u, msg, p?}
//   sub {g, rooms:[room]}  subError {g, msg, code}  unsub {g}  unsubError {g, msg, code}
//   invitation {id, inviter:user, secs, p}  invReply {invitee:user, accept, p}  invReplyError {msg, code}
//   buddyList {list:[buddy], v (my buddy vars), on}  buddyAdd {buddy}  buddyRemove {n}
//   buddyBlock {n, blk}  buddyOnline {n, on, me?}  buddyVars {n, v, me?}
//   buddyMsg {n (the other buddy), msg, p, me:bool (sent by me), buddy (the sender, to the recipient)}  buddyError {msg, code}
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Sfs2X.Entities.Data;

namespace Sfs2X.Util {
	public static class Wire {
		public static SFSObject Message(string kind) {
			var m = new SFSObject();
			m.PutUtfString("t", kind);
			return m;
		}

		// Typed copy of a name -> value map (bool, byte, short, int, long, float, double, string,
		// string[], ISFSObject, ISFSArray, null).
		public static SFSObject Vars(IEnumerable<KeyValuePair<string, object>> vars) {
			var o = new SFSObject();
			foreach (var kv in vars) o.Set(kv.Key, kv.Value);
			return o;
		}

		public static void WriteFrame(Stream s, ISFSObject msg) {
			byte[] body = Encode(msg);
			var frame = new byte[body.Length + 4];
			BitConverter.TryWriteBytes(frame.AsSpan(0, 4), body.Length);
			body.CopyTo(frame, 4);
			s.Write(frame, 0, frame.Length);
			s.Flush();
		}

		// Next message, or null when the stream ends.
		public static SFSObject ReadFrame(Stream s) {
			var head = new byte[4];
			if (!Fill(s, head)) return null;
			var body = new byte[BitConverter.ToInt32(head, 0)];
			if (!Fill(s, body)) return null;
			return Decode(body);
		}

		static bool Fill(Stream s, byte[] buf) {
			int got = 0;
			while (got < buf.Length) {
				int n = s.Read(buf, got, buf.Length - got);
				if (n <= 0) return false;
				got += n;
			}
			return true;
		}

		public static byte[] Encode(ISFSObject o) {
			var ms = new MemoryStream();
			using (var w = new BinaryWriter(ms, Encoding.UTF8)) Write(w, o);
			return ms.ToArray();
		}

		public static SFSObject Decode(byte[] b) {
			using var r = new BinaryReader(new MemoryStream(b), Encoding.UTF8);
			return (SFSObject)Read(r);
		}

		static void Write(BinaryWriter w, object v) {
			switch (v) {
			case null: w.Write((byte)0); break;
			case bool x: w.Write((byte)1); w.Write(x); break;
			case byte x: w.Write((byte)2); w.Write(x); break;
			case short x: w.Write((byte)3); w.Write(x); break;
			case int x: w.Write((byte)4); w.Write(x); break;
			case long x: w.Write((byte)5); w.Write(x); break;
			case float x: w.Write((byte)6); w.Write(x); break;
			case double x: w.Write((byte)7); w.Write(x); break;
			case string x: w.Write((byte)8); w.Write(x); break;
			case string[] x:
				w.Write((byte)16);
				w.Write(x.Length);
				foreach (string s in x) w.Write(s ?? "");
				break;
			case ISFSArray x:
				w.Write((byte)17);
				w.Write(x.Size());
				for (int i = 0; i < x.Size(); i++) Write(w, x.Get(i));
				break;
			case ISFSObject x:
				w.Write((byte)18);
				string[] keys = x.GetKeys();
				w.Write(keys.Length);
				foreach (string k in keys) {
					w.Write(k);
					Write(w, x.Get(k));
				}
				break;
			default: throw new ArgumentException("type not supported by SFSObject: " + v.GetType());
			}
		}

		static object Read(BinaryReader r) {
			byte tag = r.ReadByte();
			switch (tag) {
			case 0: return null;
			case 1: return r.ReadBoolean();
			case 2: return r.ReadByte();
			case 3: return r.ReadInt16();
			case 4: return r.ReadInt32();
			case 5: return r.ReadInt64();
			case 6: return r.ReadSingle();
			case 7: return r.ReadDouble();
			case 8: return r.ReadString();
			case 16: {
				var a = new string[r.ReadInt32()];
				for (int i = 0; i < a.Length; i++) a[i] = r.ReadString();
				return a;
			}
			case 17: {
				var a = new SFSArray();
				int n = r.ReadInt32();
				for (int i = 0; i < n; i++) a.AddRaw(Read(r));
				return a;
			}
			case 18: {
				var o = new SFSObject();
				int n = r.ReadInt32();
				for (int i = 0; i < n; i++) {
					string k = r.ReadString();
					o.Set(k, Read(r));
				}
				return o;
			}
			default: throw new InvalidDataException("bad type tag " + tag);
			}
		}
	}
}
