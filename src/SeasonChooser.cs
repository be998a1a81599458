/*
 * Applies its configured season to the terrain, stores it in the saved game, and saves.
 */
using UnityEngine;

public class SeasonChooser : MonoBehaviour
{
    public SavedGame.SEASON season;
    public TerrainControl terrain;
	public GameControl controller;

	public void SetSeason() {
		terrain.SelectSeason(season);
		controller.savedGame.season = season;
		controller.Save();
	}
}
