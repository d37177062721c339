/*
 * Points at one slot in a tree of Hashtables and ArrayLists, held as a container plus the key or
 * index of the slot in it. At and the indexers step into the slot's value and create an empty
 * Hashtable or ArrayList where the slot is missing, so a chained write like item["a"]["b"].Set(1)
 * builds the path. Typed getters read the slot with 0, false or null defaults, while Set, Remove
 * and Clear change the shared containers in place.
 */
using System;
using System.Collections;
using UnityEngine;

public class JSONItem
{
	object container;
	// container may contain hashtables and arraylists
	// if container is a hashtable, lastKey is a string
	// if container is an array list, lastKey is an int
	object lastKey;

	/// <summary>
	/// Nothing is checked here. A pair that is neither a Hashtable with a string nor an ArrayList
	/// with an int makes At return null and Set do nothing.
	/// </summary>
	public JSONItem( object argContainer, object argLastKey )
	{
		this.container = argContainer;
		this.lastKey = argLastKey;
	}
	
	/// <summary>
	/// In a Hashtable, a missing slot gets a new Hashtable. In a list, an index equal to Count
	/// appends one, so on a 3-item list index 3 appends and index 4 returns null. A slot that
	/// already holds something other than a Hashtable yields an item whose container is null.
	/// </summary>
	public JSONItem At( string key )
	{
		if (container is Hashtable && lastKey is string) {
			Hashtable containerAsHashtable;
			containerAsHashtable = (container as Hashtable);
			string lastKeyAsString = (lastKey as string);
			Hashtable newHashTable;
			if (containerAsHashtable.ContainsKey (lastKeyAsString)) {
				newHashTable = (containerAsHashtable[lastKeyAsString] as Hashtable);
			} else {
				newHashTable = new Hashtable ();
				containerAsHashtable[lastKeyAsString] = newHashTable;
			}

			return new JSONItem (newHashTable, key);
		} else if (container is ArrayList && lastKey is int) {
			ArrayList containerAsArrayList = (container as ArrayList);
			int lastKeyAsInt = (int)(lastKey);
			if (lastKeyAsInt < containerAsArrayList.Count) {
				Hashtable existingHashTable = (containerAsArrayList[lastKeyAsInt] as Hashtable);
				return new JSONItem (existingHashTable, key);
			} else if (lastKeyAsInt == containerAsArrayList.Count) {
				// reached the end of the array, append a new entry
				Hashtable newHashtable = new Hashtable();
				containerAsArrayList.Add(newHashtable);
				return new JSONItem (newHashtable, key);
			} else {
				return null;
			}
		} else {
			return null; // can't get to an item from here
		}

	}

	/// <summary>
	/// Mirrors At(string) but for lists. An index of -1 becomes the list's Count, so the returned
	/// item addresses the slot just past the end and a later Set appends there.
	/// </summary>
	public JSONItem At( int index )
	{
		if (container is Hashtable && lastKey is string) {
			Hashtable containerAsHashtable;
			containerAsHashtable = (container as Hashtable);
			string lastKeyAsString = (lastKey as string);
			ArrayList newArrayList;
			if (containerAsHashtable.ContainsKey (lastKeyAsString)) {
				newArrayList = (containerAsHashtable[lastKeyAsString] as ArrayList);
			} else {
				newArrayList = new ArrayList ();
				containerAsHashtable[lastKeyAsString] = newArrayList;
			}
			
			if (index == -1)
				index = newArrayList.Count;
			return new JSONItem (newArrayList, index);
		} else if (container is ArrayList && lastKey is int) {
			ArrayList containerAsArrayList = (container as ArrayList);
			int lastKeyAsInt = (int)(lastKey);
			if (lastKeyAsInt < containerAsArrayList.Count) {
				ArrayList existingArrayList = (containerAsArrayList[lastKeyAsInt] as ArrayList);
				if (index == -1)
					index = existingArrayList.Count;
				return new JSONItem (existingArrayList, index);
			} else if (lastKeyAsInt == containerAsArrayList.Count) {
				// reached the end of the array, append a new entry
				ArrayList newList = new ArrayList();
				containerAsArrayList.Add(newList);
				if (index == -1)
					index = newList.Count;
				return new JSONItem (newList, index);
			} else {
				return null;
			}
		} else {
			return null; // can't get to an item from here
		}
	}

	// use -1 for items in a list
	public JSONItem AppendToList()
	{
		// AppendToList().Set(v) adds v to the list, and AppendToList()["k"] appends a new
		// Hashtable through At(string).
		return this.At (-1);
	}

	public JSONItem this [int index] {
		get {
			return At( index );
		}
	}

	public JSONItem this [string key] {
		get {
			return At( key );
		}
	}

	/// <summary>
	/// In a list, any index at or past Count appends, so index 7 on a 2-item list lands at position
	/// 2.
	/// </summary>
	public void Set( object obj ) {
		if (container is Hashtable && lastKey is string) {
			Hashtable containerAsHashtable = (container as Hashtable);
			string lastKeyAsString = (lastKey as string);
			containerAsHashtable[lastKeyAsString] = obj;
		} else if( container is ArrayList && lastKey is int) {
			ArrayList containerAsArrayList = (container as ArrayList);
			int lastKeyAsInt = (int)(lastKey);
			if (lastKeyAsInt < containerAsArrayList.Count) {
				containerAsArrayList[lastKeyAsInt] = obj;
			} else {
				containerAsArrayList.Add(obj);
			}
		}
	}

	// defaults to null
	public object GetObject() {
		// A missing Hashtable key gives null, but a list index at or past Count makes ArrayList
		// throw, so an appended item has no value until Set is called.
		if (container is Hashtable && lastKey is string) {
			Hashtable containerAsHashtable = (container as Hashtable);
			string lastKeyAsString = (lastKey as string);
			return containerAsHashtable[lastKeyAsString];
		} else if (container is ArrayList && lastKey is int) {
			ArrayList containerAsArrayList = (container as ArrayList);
			int lastKeyAsInt = (int)(lastKey);
			return containerAsArrayList[lastKeyAsInt];
		} else {
			return null;
		}
			
	} // end GetObject

	public int GetInt( ) {

		object obj = GetObject (); // our container lastKey pair gives us a pointer to the value

		// Convert.ToInt32 rounds halves to even, so 2.5 gives 2 and 3.5 gives 4. Strings and
		// missing values give 0.
		if (obj is System.ValueType) {
			return Convert.ToInt32( obj );
		} else {
			return 0;
		}
	}

	public float GetFloat( ) {

		object obj = GetObject ();

		// Other value types pass through double, so a stored 1.5 gives 1.5f.
		if (obj is float) {
			return (float)obj;
		} else if (obj is System.ValueType) {
			return (float)Convert.ToDouble( obj );
		} else {
			return 0;
		}
	}

	public double GetDouble( ) {
		object obj = GetObject ();

		if (obj is System.ValueType) {
			return Convert.ToDouble( obj );
		} else {
			return 0;
		}
	}

	public bool GetBool() {
		object obj = GetObject ();
		
		// Only a boxed bool counts, so a stored 1 gives false.
		if (obj is bool) {
			return (bool)obj;
		} else {
			return false;
		}
	}
	
	// grab a string at this point in our JSON data
	public string GetString( ) {

		object obj = this.GetObject ();

		return obj as System.String;
	} // end GetString


	public void ClearContainer () {
		object obj = GetObject ();

		if (obj is Hashtable) {
			((Hashtable)obj).Clear();
		} else if (obj is ArrayList) {
			((ArrayList)obj).Clear();
		}
	} // end clearContainer
	
	/// <summary>
	/// Removes the key from the object held in this slot, not from this item's own container.
	/// </summary>
	public void Remove (string key)
	{
		object obj = GetObject ();

		if (obj is Hashtable) {
			((Hashtable)obj).Remove(key);
		}
	}

	public void RemoveAt (int index)
	{
		object obj = GetObject ();
		
		if (obj is ArrayList) {
			((ArrayList)obj).RemoveAt(index);
		}
	}

	public bool HasKey (string key)
	{
		System.Collections.Hashtable hashtable = GetObject () as System.Collections.Hashtable;
		
		return hashtable != null && hashtable.ContainsKey(key);
	}


	// STORE VECTOR3
	public void SetVector3( Vector3 v ) {
		// Builds the object if it is missing and stores x, y and z as boxed floats.
		At ("x").Set (v.x);
		At ("y").Set (v.y);
		At ("z").Set (v.z);
	}//end set Vector3

	
	public Vector3 GetVector3( ) {
		return new Vector3 (At ("x").GetFloat (), At ("y").GetFloat (), At ("z").GetFloat ());
	}//end Get Vector3


} // end JSON Item
