/*
 * Declares an InterfaceElement subtype that adds no members of its own.
 */
using UnityEngine;

public class TemperatureColor : InterfaceElement 
{
}
