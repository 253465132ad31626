/*
 * Inherits all topping data and text handling unchanged, as its own component type.
 */
using UnityEngine;

public class PizzaToppingAttributesPremium : PizzaToppingAttributes {
}
