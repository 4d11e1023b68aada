/*
 * Shows at most one tutorial text object at a time from the assigned array.
 */
using UnityEngine;

public class TutorTextController : MonoBehaviour 
{
	[SerializeField] private GameObject[] _text;

	void Start () 
	{
	
	}
	
	void Update ()
	{
	
	}

	public void ShowText(int index)
	{
		// Every entry is hidden and only the matching index is shown. An out-of-range index leaves
		// all of them hidden.
		for (int i = 0; i < _text.Length; i++) 
		{
			_text[i].SetActive(false);
			if(i == index)
				_text[i].SetActive(true);
		}
	}

	public void OffAllText()
	{
		for (int i = 0; i < _text.Length; i++) 
		{
			_text[i].SetActive(false);
		}
	}
}
