/*
 * Holds a mutable position and rotation pair, set together by the constructor and readable or
 * replaceable separately through the two properties.
 */
using UnityEngine;

public class bikeState
{
    Vector3 position;
    Quaternion rotation;


    public bikeState(Vector3 _position, Quaternion _orientation) {
        this.position = _position;
        this.rotation = _orientation;
    }

    public Vector3 Position {
        get { return this.position; }
        set { this.position = value; }
    }

    public Quaternion Rotation {
        get { return this.rotation; }
        set { this.rotation = value; }
    }
}
