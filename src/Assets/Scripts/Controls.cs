/*
 * Lists three control schemes: PROGRESSIVE, ARROWS and TILT.
 */
using UnityEngine;

public enum Controls
{
	PROGRESSIVE,
	ARROWS,
	TILT
}
