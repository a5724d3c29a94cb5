/*
 * Serializable reply carrying an integer error code and the returned personal data.
 */
using System;
using UnityEngine;

[Serializable]
public class Answer
{
	public int error;
	public PersonalData data;
}
