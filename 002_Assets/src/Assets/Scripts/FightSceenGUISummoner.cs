/*
 * Instantiates UI prefabs under fixed parents. SummonTopBar places the top bar under TopAnchor at
 * 0.94 scale and tweens it in from position (0, 41, 0) over 1.5 seconds. SummonFightSearcher
 * places the searcher under this object at unit scale and activates its first child.
 */
using UnityEngine;

public class FightSceenGUISummoner : Singleton<FightSceenGUISummoner> 
{
    public GameObject TopGUIPref;
    public Transform TopAnchor;

    public GameObject FightSearcherPref;

    public void SummonTopBar()
    {
        GameObject go = (GameObject)Instantiate(TopGUIPref);
        go.transform.parent = TopAnchor;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = new Vector3(0.94f, 0.94f, 0.94f);
        iTween.MoveFrom(go, new Vector3(0, 41, 0), 1.5f);
    }

    public void SummonFightSearcher()
    {
        GameObject go = (GameObject)Instantiate(FightSearcherPref);
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.GetChild(0).gameObject.SetActive(true);
    }
}
