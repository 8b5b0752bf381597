/*
 * Adds no members, so it behaves exactly as HeadScript does.
 */
using UnityEngine;

public class Head1 : HeadScript {

}
