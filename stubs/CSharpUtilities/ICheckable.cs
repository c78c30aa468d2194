/*
 * Stand-in for the maker's utility library: something that can be checked and tells when that
 * changes.
 */
using System;

namespace CSharpUtilities
{
	public interface ICheckable
	{
		bool Checked { get; set; }

		event EventHandler CheckedChanged;
	}
}
