/*
 * Moves and turns the selection marker to a given pose and shows only the child at the chosen
 * index; an index outside the array hides them all.
 */
using UnityEngine;

public class PYE_Choose : MonoBehaviour {
    public Transform t;
    public GameObject[] choose;

    void Awake()
    {
        t = transform;
    }

    //设置选择框
    public void SetChoose(Vector3 p,int index,Vector3 e)
    {
        t.position = p;
        t.eulerAngles = e;
        for (int i = 0; i < choose.Length; i++)
        {
            choose[i].SetActive(i == index);
        }
    }
}
