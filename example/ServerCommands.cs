// Start commands for the community menu: the server stand-in's settings (NiftyServer) and
// `sprites OBJECT`, which prints the sprites shown under an object (digits, hearts).
using System;
using System.Linq;
using UnityEngine;

public static class ServerCommands
{
	public static void Register()
	{
		Program.Commands["server"] = Server;
		Program.Commands["sprites"] = _w => EngineHost.Out.WriteLine(string.Join(" ",
			Program.Find(_w[1]).GetComponentsInChildren<tk2dBaseSprite>().Select(_s => _s.GetTextureName())));
	}

	// server fail on|off / notice STATE [MESSAGE] / version N / rank N / next / reset
	static void Server(string[] _w)
	{
		switch(_w[1]) {
		case "fail": NiftyServer.FailFlg = _w[2] == "on"; break;
		case "notice":
			NiftyServer.NoticeState = int.Parse(_w[2]);
			NiftyServer.NoticeMessage = string.Join(" ", _w.Skip(3));
			break;
		case "version": NiftyServer.AppVersion = int.Parse(_w[2]); break;
		case "rank": NiftyServer.YesterdayRank = int.Parse(_w[2]); break;
		case "next": NiftyServer.NextPeriod(); break;
		case "reset": NiftyServer.Reset(); break;
		default: throw new ArgumentException("unknown server setting: " + _w[1]);
		}
	}
}
