/*
 * Declares an empty class with no members.
 */
namespace Museum
{
	using UnityEngine;

	public class MuseumSettings
	{
	}
}
