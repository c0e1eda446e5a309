/*
 * Enumerates seven field kinds; Default is zero and so the default value.
 */
using UnityEngine;

public enum FieldType {
	Default,
	Ice,
    Start,
    End,
	Place,
	Switch,
	None
}
