/*
 * Shows a map's earned stars from its win count divided by the map's wins-per-star. Tutorial items
 * and items with a negative map number are left untouched.
 */
using UnityEngine;

public class MapItem : MonoBehaviour {
	
	public GameObject[] stars; // Default = 3
	public bool isTutorial=false;
	public int mapNumber = -1;
	
	void Start () {
	}
	
	public void ShowStarForMap()
	{
		if (isTutorial)
		{
			return;
		}
		if (mapNumber < 0)
		{
			return;
		}
		// Integer division: 5 wins at 2 per star gives 2 stars. Three or more wins-per-star
		// multiples light all three stars, and zero hides them.
		int starNum = GameManager.WinNumberOfMaps[mapNumber]/Common.StarOnWinOfMap[mapNumber];
		Debug.Log ("mapNumber: " + mapNumber);
		Debug.Log ("stars: " + stars.Length);
		// The 1- and 2-star cases only switch stars on; stars[] needs at least three entries.
		if ((starNum == 1))
		{
			stars[0].SetActive(true);
		}
		else if (starNum == 2)
		{
			stars[0].SetActive(true);
			stars[1].SetActive(true);
		}
		else if (starNum > 2)
		{
			stars[0].SetActive(true);
			stars[1].SetActive(true);
			stars[2].SetActive(true);
		}
		else
		{
			stars[0].SetActive(false);
			stars[1].SetActive(false);
			stars[2].SetActive(false);
		}
	}

    public void HideStar()
    {
        if (isTutorial)
        {
            return;
        }
        if (mapNumber < 0)
        {
            return;
        }
        stars[0].SetActive(false);
        stars[1].SetActive(false);
        stars[2].SetActive(false);
    }
}
