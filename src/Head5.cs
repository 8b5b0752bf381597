/*
 * Empty HeadScript subclass, so every head-hit rule comes from the base.
 */
using UnityEngine;

public class Head5 : HeadScript
{
}
