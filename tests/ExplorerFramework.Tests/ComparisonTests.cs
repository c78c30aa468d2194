/*
 * Checks the comparison predicates used by filters and node searches. It covers how many
 * comparisons the shared registry offers per value type, and how a separate registry adds and
 * drops them by type or by property. It also checks how each comparison treats case, nulls, mixed
 * numeric types, ranges and colour tolerance. The last test builds a facade over the sample tree
 * and runs property predicates against it, alone and combined through And, Or and Not. One test
 * reads the assembly's embedded resource list directly.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;
using static ExplorerFramework.Tests.Listing;

namespace ExplorerFramework.Tests
{
	public class ComparisonTests
	{
		/// <summary>
		/// A registry of its own, so the registrations below start empty and never touch the shared
		/// GeneralRegistry.
		/// </summary>
		private class FreshRegistry : ComparisonRegistry {}

		[Fact]
		public void OffersComparisonsPerTypeAndProperty()
		{
			ComparisonRegistry general = ComparisonRegistry.GeneralRegistry;
			// These counts are the number of comparisons the general registry offers per type, so
			// adding or removing one for string, bool, Color or a numeric type changes them.
			Assert.Equal(6, general.GetComparisons(typeof(string)).Count());
			Assert.Equal(2, general.GetComparisons(typeof(bool)).Count());
			Assert.Equal(2, general.GetComparisons(typeof(Color)).Count());
			Assert.All(ComparisonRegistry.NumericTypes, t => Assert.Equal(7, general.GetComparisons(t).Count()));
			// A new instance is found, so comparisons are matched by value rather than by
			// reference.
			Assert.Contains(new StringContainsComparison(), general.GetComparisons(typeof(string)));

			var registry = new FreshRegistry();
			var name = new NameProperty();
			// Registering under a property leaves the property's value type unregistered: string
			// still has no list although Name holds strings.
			registry.Register(name, new IComparisonPredicate[] { new EqualityComparison(), new NotEqualsComparison() });
			Assert.Null(registry.GetComparisons(typeof(string)));
			// Unregister with a fresh instance removes the registered one through the same value
			// equality, leaving only NotEquals.
			registry.Unregister(name, new EqualityComparison());
			Assert.Equal(new IComparisonPredicate[] { new NotEqualsComparison() }, registry.GetComparisons(name));
			registry.Unregister(name, new NotEqualsComparison());
			// Removing the last comparison leaves null rather than an empty list.
			Assert.Null(registry.GetComparisons(name));

			// The type overloads accept a single comparison or an array, like the property ones.
			registry.Register(typeof(Guid), new EqualityComparison());
			registry.Unregister(typeof(Guid), new IComparisonPredicate[] { new EqualityComparison() });
			Assert.Null(registry.GetComparisons(typeof(Guid)));
		}

		[Fact]
		public void StringComparisonsIgnoreCaseAndTakeTextLiterally()
		{
			var contains = new StringContainsComparison();
			// Case is ignored: "Box01" contains "box".
			Assert.True(contains.Evaluate("Box01", "box"));
			// The reference is plain text: "XA.BX" contains "a.b", but "axb" does not, although a
			// regex "." would match the x.
			Assert.True(contains.Evaluate("XA.BX", "a.b"));
			Assert.False(contains.Evaluate("axb", "a.b"));
			// Null rules for Contains: a null value contains null, a null value never contains
			// real text, and any text contains a null reference.
			Assert.True(contains.Evaluate(null, null));
			Assert.False(contains.Evaluate(null, "a"));
			Assert.True(contains.Evaluate("a", null));
			Assert.False(new StringDoesNotContainComparison().Evaluate("Box", "O"));
			Assert.True(new StringDoesNotContainComparison().Evaluate(null, "a"));
			Assert.True(new StringIsComparison().Evaluate("Box", "BOX"));
			// StringIs compares the value's text, so the int 5 matches "5".
			Assert.True(new StringIsComparison().Evaluate(5, "5"));
			Assert.False(new StringIsComparison().Evaluate(null, "a"));
			Assert.False(new StringIsNotComparison().Evaluate("Box", "BOX"));
			Assert.True(new StringIsNotComparison().Evaluate("Box", null));
			Assert.True(new StringStartsWithComparison().Evaluate("Box01", "box"));
			// StartsWith fails when the reference is longer than the value.
			Assert.False(new StringStartsWithComparison().Evaluate("Box", "Box01"));
			Assert.True(new StringStartsWithComparison().Evaluate(null, null));
			Assert.True(new StringEndsWithComparison().Evaluate("Box01", "X01"));
			Assert.False(new StringEndsWithComparison().Evaluate(null, "1"));
		}

		[Fact]
		public void BooleanComparisonsMatchOnlyABool()
		{
			// The reference value is ignored: true passes BooleanTrue even with false as
			// reference.
			Assert.True(new BooleanTrueComparison().Evaluate(true, false));
			// Only a real bool passes; the string "true" and null fail.
			Assert.False(new BooleanTrueComparison().Evaluate("true", null));
			Assert.True(new BooleanFalseComparison().Evaluate(false, true));
			Assert.False(new BooleanFalseComparison().Evaluate(null, null));
		}

		[Fact]
		public void DecimalComparisonsCompareNumbersOfAnyType()
		{
			// Values of different numeric types are compared as numbers: int 2 equals double 2.0.
			Assert.True(new DecimalIsComparison().Evaluate(2, 2.0));
			Assert.False(new DecimalIsComparison().Evaluate(2, null));
			Assert.False(new DecimalIsNotComparison().Evaluate(2, 2.0));
			Assert.True(new DecimalIsNotComparison().Evaluate(null, 5));
			Assert.True(new DecimalIsGreaterThanComparison().Evaluate(3, 2.5));
			// A long 2 is not greater than a float 2.0.
			Assert.False(new DecimalIsGreaterThanComparison().Evaluate(2L, 2.0f));
			Assert.True(new DecimalIsGreaterThanOrEqualComparison().Evaluate(2, 2.0));
			Assert.True(new DecimalIsLessThanComparison().Evaluate(2.5, 3));
			Assert.False(new DecimalIsLessThanComparison().Evaluate(3, 3));
			Assert.True(new DecimalIsLessThanOrEqualComparison().Evaluate(3, 3.0m));
			// A value that is not a number fails every comparison.
			Assert.False(new DecimalIsLessThanOrEqualComparison().Evaluate(new object(), 3));

			var inRange = new DecimalInRangeComparison();
			// Both bounds are inclusive: 1 and 5.0 pass, 5.01 and 0.99m fail. A reference that is
			// not a DecimalRange, such as 3, fails.
			var range = new DecimalRange { Minimum = 1, Maximum = 5 };
			Assert.True(inRange.Evaluate(1, range));
			Assert.True(inRange.Evaluate(5.0, range));
			Assert.False(inRange.Evaluate(5.01, range));
			Assert.False(inRange.Evaluate(0.99m, range));
			Assert.False(inRange.Evaluate(3, 3));
		}

		[Fact]
		public void ColourComparisonsAllowTheToleranceAndIgnoreAlpha()
		{
			var match = new ColorMatchComparison();
			var noMatch = new ColorDoesNotMatchComparison();
			// Each of R, G and B may differ by up to Tolerance. (110, 90, 100) is 10 off in two
			// channels and matches, while 111 is 11 off in red and fails.
			var reference = new ColorTolerance { Color = Color.FromArgb(100, 100, 100), Tolerance = 10 };
			Assert.True(match.Evaluate(Color.FromArgb(110, 90, 100), reference));
			Assert.False(match.Evaluate(Color.FromArgb(111, 100, 100), reference));
			// Alpha 0 is ignored; (105, 92, 110) is at most 10 off per channel.
			Assert.True(match.Evaluate(Color.FromArgb(0, 105, 92, 110), reference));
			Assert.False(match.Evaluate("red", reference));
			// The reference must be a ColorTolerance; a bare Color never matches.
			Assert.False(match.Evaluate(Color.FromArgb(100, 100, 100), Color.FromArgb(100, 100, 100)));
			Assert.False(noMatch.Evaluate(Color.FromArgb(110, 90, 100), reference));
			Assert.True(noMatch.Evaluate(Color.FromArgb(100, 89, 100), reference));
			// A null value counts as not matching.
			Assert.True(noMatch.Evaluate(null, reference));
		}

		[Fact]
		public void EqualityComparisonsAreTypeSensitive()
		{
			// Values of different types are unequal even when numerically equal (int 1 and long
			// 1L), while two nulls are equal.
			Assert.True(new EqualityComparison().Evaluate(1, 1));
			Assert.False(new EqualityComparison().Evaluate(1, 1L));
			Assert.True(new EqualityComparison().Evaluate(null, null));
			Assert.False(new EqualityComparison().Evaluate(null, 1));
			Assert.True(new NotEqualsComparison().Evaluate(1, 1L));
			Assert.False(new NotEqualsComparison().Evaluate(null, null));
			Assert.True(new NotEqualsComparison().Evaluate("a", null));
		}

		[Fact]
		public void AssemblyHoldsTheDictionaryThatDisplayNamesRead()
		{
			// DisplayName needs WPF, which Mono lacks: this checks the compiled dictionary that
			// ExplorerFrameworkResources loads instead.
			var assembly = typeof(DataFacade).Assembly;
			using (var stream = assembly.GetManifestResourceStream("ExplorerFramework.g.resources"))
			using (var reader = new ResourceReader(stream))
			{
				// Each entry's key is the resource's path inside the container; only the
				// dictionary's key is checked, not its content.
				Assert.Contains("resources/assemblyresources.baml", reader.Cast<DictionaryEntry>().Select(e => (string)e.Key));
			}
		}

		[Fact]
		public void NodePredicatesSelectNodesWithAFixedKeyOrAKeyProperty()
		{
			Item root = Item.Sample();
			Item a = root.Children[0], a1 = a.Children[0], b = root.Children[1];
			// Sizes are root 4, a 2, a1 2, b 1 and limits root 5, a 2, a1 3, b 0. So Size >= Limit
			// holds for a (2 >= 2) and b (1 >= 0), and Size < Limit holds for root and a1.
			root.Limit = 5; a.Limit = 2; a1.Limit = 3;
			// Only a1 gets a colour within 10 of (100, 100, 100); the others keep the default
			// colour and fail the colour match.
			a1.Color = Color.FromArgb(105, 92, 110);
			DataFacade facade = Facade(root);
			var name = new NameProperty();
			var size = new SizeProperty();
			var limit = new LimitProperty();

			Assert.Equal(new[] { "a" }, Names(facade.FindAll(new PropertyEqualPredicate(name, "a").Evaluate)));
			Assert.Equal(new[] { "root", "a1", "b" }, Names(facade.FindAll(new PropertyNotEqualPredicate(name, "a").Evaluate)));
			Assert.Equal(new[] { "root", "a", "a1" }, Names(facade.FindAll(new PropertyGreaterThanPredicate(size, 1).Evaluate)));
			Assert.Equal(new[] { "a", "b" }, Names(facade.FindAll(new PropertyGreaterThanOrEqualPredicate(size, limit).Evaluate)));
			Assert.Equal(new[] { "root", "a1" }, Names(facade.FindAll(new PropertyLessThanPredicate(size, limit).Evaluate)));
			Assert.Equal(new[] { "b" }, Names(facade.FindAll(new PropertyLessThanOrEqualPredicate(size, 1).Evaluate)));
			Predicate<TraversalNode> startsWithA = new PropertyRegexPredicate(name, new Regex("^a")).Evaluate;
			Assert.Equal(new[] { "a", "a1" }, Names(facade.FindAll(startsWithA)));
			Predicate<TraversalNode> colour = new PropertyColorMatchPredicate(new ColorProperty(), Color.FromArgb(100, 100, 100), 10).Evaluate;
			Assert.Equal(new[] { "a1" }, Names(facade.FindAll(colour)));
			// NeutralPredicate passes every node, so all four are found.
			Assert.Equal(4, facade.FindAll(new NeutralPredicate(name, size).Evaluate).Count);

			Predicate<TraversalNode> bigger = new PropertyGreaterThanPredicate(size, 1).Evaluate;
			// And keeps the intersection of size > 1 (root, a, a1) and a leading "a" (a, a1),
			// giving a and a1. Or unions a1 with b, and Not inverts to root and b.
			Assert.Equal(new[] { "a", "a1" }, Names(facade.FindAll(AndPredicate.Create(bigger, startsWithA))));
			Assert.Equal(new[] { "a1", "b" }, Names(facade.FindAll(OrPredicate.Create(colour, new PropertyEqualPredicate(name, "b").Evaluate))));
			Assert.Equal(new[] { "root", "b" }, Names(facade.FindAll(NotPredicate.Create(startsWithA))));
			// With one side null, Create returns the other predicate itself; with nothing to
			// combine, it returns null.
			Assert.Same(bigger, AndPredicate.Create(null, bigger));
			Assert.Same(bigger, OrPredicate.Create(bigger, null));
			Assert.Null(AndPredicate.Create(null, null));
			Assert.Null(NotPredicate.Create(null));
		}
	}
}
