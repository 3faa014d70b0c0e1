/*
 * Base component whose Awake calls the overridable OnInit; SetCount stores numberChild, and Next
 * is a virtual hook.
 */
using UnityEngine;

public class Template : MonoBehaviour {

	public TemplateType type;
	public int numberChild;

	public int numberStart;
	public string basePathFolder;
	bool isDestroy;
	
	
	void Awake () {
		OnInit ();
	}

	protected virtual void OnInit () {

	}
	
	public virtual void Next() {
		if (isDestroy) return;
	}

	public virtual void SetCount(int number) {
		numberChild = number;
	}


}
