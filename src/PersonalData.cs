/*
 * Serializable account record: entity, contact details, requisites and password, all as strings.
 */
using System;
using UnityEngine;

[Serializable]
public class PersonalData
{
	public string entity;
	public string email;
	public string phone;
	public string contact;
	public string requisites;
	public string password;
}
