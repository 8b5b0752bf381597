/*
 * Declares no members of its own; all behaviour comes from HeadScript.
 */
using UnityEngine;

public class Head3 : HeadScript {
}
