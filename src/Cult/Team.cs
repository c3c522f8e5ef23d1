/*
 * Holds a team's players, color, HQ and points. On Start it registers with PlayersControler, which
 * sets teamId from its place in the teams array, and ConnectPlayer and RegisterHq fill in the
 * player list and the HQ later.
 */
using System.Collections.Generic;
using UnityEngine;
using Cult;
using static Cult.ColorCoding.ColorsUsedInRuntime;
using UnityEngine.Networking;

namespace Cult
{
public class Team : Photon.PunBehaviour
{
    public string teamName;
	internal int teamId;

    internal HQ Hq { get; set; }
	/// <summary>
	/// Players of same team are allied for each other
	/// </summary>
	public List<Player> players;

	internal int points;

	public PlayersControler.TeamColor teamColor;

	public List<Color> playersColors;

	ColorCoding.ColorsUsedInRuntime.PlayersColors _playersColors;
	protected PlayersColors PlayersColors
	{
		get
		{
			if (_playersColors == null)
				_playersColors = CGC.i.colorCoding.runtimeColors.playersColors;
			return _playersColors;
		}
	}

	/// <summary>
	/// The Photon view ID sent in RPCs so that other clients find this team.
	/// </summary>
	public int NetId
	{
		get
		{
			return photonView.viewID;
		}
	}

	public Color MinimapTeamColor
	{
	    get
	    {
	        // Red maps to the player's minimap color, Blue to the enemy's and White to neutral;
	        // any other value falls back to white.
	        switch (teamColor)
	        {
	            case PlayersControler.TeamColor.Red:
	                return PlayersColors.playerMinimapDistrictColor;
	            case PlayersControler.TeamColor.Blue:
	                return PlayersColors.enemyMinimapDistrictColor;
	            case PlayersControler.TeamColor.White:
	                return PlayersColors.neutralMinimapDistrictColor;
	        }
	        return Color.white;
	    }
	}

    void Start()
	{
		CGC.i.PlayersControler.RegisterTeam(this);
	}

	/// <summary>
	/// Also returns true for an empty player list.
	/// </summary>
	public bool AllPlayersDefeated()
	{
		foreach (Player player in players)
		{
			if (player.defeated == false)
			{
				return false;
			}
		}
		return true;
	}
}
}
