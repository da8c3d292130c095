/*
 * Adds no members to CategorizedListBase and keeps its IConvertible category constraint.
 */
using System;
using UnityEngine;

public class CategorizedList<CATEGORY_T, ELEMENT_T> : CategorizedListBase<CATEGORY_T, ELEMENT_T> where CATEGORY_T : System.IConvertible
{
}
