/*
 * Shows one money group per detector area while any car is inside it. Start collects the child
 * points tagged MoneyGroupPos, and the first car to enter spawns a group at a random point. The
 * group is hidden only when the last car leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoneyGroupDetector : MonoBehaviour {
	
	Transform[] moneyGroupPos;
	int moneyGroupPosCount = 0;
	MoneyGroup moneyGroupScript = null;
	public List<int> carList = new List<int>();
	
	bool isShowing = false;
	
	// Use this for initialization
	void Start ()
	{
		int j= 0;
		// Has room for at most three tagged spawn points.
		moneyGroupPos = new Transform[3];
		for (int i=0; i < this.gameObject.transform.childCount; ++i)
		{
			if (gameObject.transform.GetChild(i).gameObject.tag == "MoneyGroupPos")
			{
				moneyGroupPos[j] = gameObject.transform.GetChild(i);
				j++;
			}
		}
		moneyGroupPosCount = j;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void MoneyGroupEnterArea(int _carNumber)
	{
		// Repeat entries by the same car are ignored, so each car counts once in carList.
		if (!carList.Contains(_carNumber))
		{
			carList.Add(_carNumber);
			ShowMoneyGroup();
		}
	}
	
	public void MoneyGroupExitArea(int _carNumber)
	{
		if (carList.Contains(_carNumber))
		{
			carList.Remove(_carNumber);
			// The group stays up until every car that entered has left.
			if (carList.Count == 0)
			{
				if (moneyGroupScript != null)
	            {
					moneyGroupScript.Hide();
	            }
				isShowing = false;
			}
		}
		
	}
	
	void ShowMoneyGroup()
	{
		if (isShowing)
		{
			return;
		}
		// The integer Range excludes its upper end, so passing the count of found points lets any of
		// them be picked.
		int posNumber = Random.Range(0, moneyGroupPosCount);
		Vector3 euler = moneyGroupPos[posNumber].eulerAngles;
		// The group appears 14 units in front of the chosen point and 0.3 units above it, with the
		// point's rotation.
		Vector3 position = moneyGroupPos[posNumber].position + moneyGroupPos[posNumber].forward*14f + moneyGroupPos[posNumber].up*0.3f;
		
		GameObject moneyGroupObj = EffectManager.ShowEffect(GraphicalEffect.MoneyGroup, Vector3.zero, 9999f);
		moneyGroupScript = moneyGroupObj.GetComponent<MoneyGroup>();
		moneyGroupScript.Show(position, euler);
		isShowing = true;
	}
}
