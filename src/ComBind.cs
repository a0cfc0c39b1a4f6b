/*
 * ComBind is an attribute with no members, usable only as a marker.
 */
using UnityEngine;
using System;

public class ComBind : Attribute
{

}
