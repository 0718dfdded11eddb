/*
 * Logs every frame, in edit mode too, the TypePicker's picked type; the picker's qualifier names
 * Base, which Child1 to Child3 extend.
 */
using Midavel.GameTemplate;
using UnityEngine;

namespace Examples
{
[ExecuteInEditMode]
public class Example : MonoBehaviour {

	[TypePickerQualifier(typeof(Example.Base))]
	public TypePicker typePicker;

	void Update()
	{
		if( typePicker != null )
		{
			Debug.Log("you have picked: " + typePicker.PickedType);
		}
	}

	public class Base{}
	public class Child1 : Base{}
	public class Child2 : Base{}
	public class Child3 : Base{}
}
}
