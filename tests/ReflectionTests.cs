/*
 * Runs xUnit tests against the reflection helpers: PropertyHelper reads and writes properties by
 * name or dotted path, MethodHelper picks an overload from the argument types, ReflectionObject
 * wraps one instance, and ReflectionHelper and PropertyHelper dump an object to the console. The
 * nested classes Inner, Sample and Target are the fixtures. Sample mixes nullable, array, list,
 * enum, nested and read-only properties with overloaded and static methods, so the tests reach
 * each conversion path. The dump test redirects Console.Out and puts the old writer back in a
 * finally block, so later tests write to the real console again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace BraraVik.Tests
{
    public class ReflectionTests
    {
        public class Inner
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// The property kinds are chosen so that SetProperty's string conversions each get
        /// exercised; ReadOnly has no setter, and writing to it must be skipped without an
        /// exception.
        /// </summary>
        public class Sample
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public int? Maybe { get; set; }
            public int[] Numbers { get; set; }
            public List<int> List { get; set; }
            public DateTime When { get; set; }
            public object[] Items { get; set; }
            public Inner Inner { get; set; }
            public DayOfWeek Day { get; set; }
            public DayOfWeek? MaybeDay { get; set; }
            public string ReadOnly { get { return "r"; } }

            /// <summary>
            /// The two Echo overloads use different prefixes, and the int one adds 1, so a result
            /// shows which overload ran: Echo("a") gives "s:a" and Echo(1) gives "i:2".
            /// </summary>
            public string Echo(string s) { return "s:" + s; }
            public string Echo(int i) { return "i:" + (i + 1); }
            public static int Twice(int i) { return i * 2; }
        }

        /// <summary>
        /// The names differ from Sample's only in case (name vs Name, COUNT vs Count), so
        /// CopyObjectValues must match property names without regard to case.
        /// </summary>
        public class Target
        {
            public string name { get; set; }
            public int COUNT { get; set; }
        }

        [Fact]
        public void J3_SetProperty_ByPath()
        {
            // Inner is created up front because the path "Inner.Name" has to walk into an existing
            // object; Maybe starts at 3 so the later null check shows that "" cleared it.
            var s = new Sample { Inner = new Inner(), Maybe = 3 };

            PropertyHelper.SetProperty(s, "Inner.Name", "x");
            PropertyHelper.SetProperty(s, "Count", "42");
            PropertyHelper.SetProperty(s, "Numbers", "1,2,3");
            // The empty element between the commas is dropped, so "4,,5" becomes the list {4, 5},
            // not three items.
            PropertyHelper.SetProperty(s, "List", "4,,5");
            PropertyHelper.SetProperty(s, "Maybe", "");
            // Writing to a property that has no setter must not throw, and ReadOnly still returns
            // "r".
            PropertyHelper.SetProperty(s, "ReadOnly", "ignored");
            PropertyHelper.SetProperty(s, "Day", "Friday");
            PropertyHelper.SetProperty(s, "MaybeDay", "Monday");

            Assert.Equal("x", s.Inner.Name);
            Assert.Equal(42, s.Count);
            Assert.Equal(new[] { 1, 2, 3 }, s.Numbers);
            Assert.Equal(new List<int> { 4, 5 }, s.List);
            Assert.Null(s.Maybe);
            Assert.Equal(DayOfWeek.Friday, s.Day);
            Assert.Equal(DayOfWeek.Monday, s.MaybeDay);
            Assert.Throws<ArgumentException>(() => PropertyHelper.SetProperty(s, "Missing", "1"));
        }

        [Fact]
        public void J3_SetProperty_WithoutSetNull_KeepsValueTypes()
        {
            var s = new Sample { Count = 9, Inner = new Inner { Count = 7 } };
            // With the last argument false, an empty string leaves a non-nullable int as it was (9
            // and 7 stay) instead of resetting it; a nested path follows the same rule.
            PropertyHelper.SetProperty(s, "Count", "", false);
            PropertyHelper.SetProperty(s, "Inner.Count", "", false);
            Assert.Equal(9, s.Count);
            Assert.Equal(7, s.Inner.Count);
        }

        [Fact]
        public void J3_CopyAndGetProperties()
        {
            var s = new Sample { Name = "n", Count = 2, When = new DateTime(2020, 1, 2) };
            var t = new Target();

            PropertyHelper.CopyObjectValues(s, t);
            // A comma-separated name sets every listed property. ReadOnly is skipped again, so
            // only Name becomes "both".
            PropertyHelper.SetProperty(s, "Name,ReadOnly", (object)"both");
            // The values after the property name become the whole array: Items goes from null to
            // {1, "a"}, and Numbers becomes {4, 5}.
            PropertyHelper.SetArrayValue(s, "Items", 1, "a");
            PropertyHelper.SetArrayValue(s, "Numbers", 4, 5);

            Assert.Equal("n", t.name);
            Assert.Equal(2, t.COUNT);
            Assert.Equal("both", s.Name);
            Assert.Equal(2, PropertyHelper.GetProperty<int>(s, "Count"));
            // The format string applies to the DateTime; with no format given, Count is rendered
            // plainly as "2".
            Assert.Equal("2020-01-02", PropertyHelper.GetString(s, "When", "yyyy-MM-dd"));
            Assert.Equal("2", PropertyHelper.GetString(s, "Count"));
            Assert.Equal(new object[] { 1, "a" }, PropertyHelper.GetArrayValue(s, "Items"));
            Assert.Equal(new[] { 4, 5 }, s.Numbers);
            Assert.Equal(new object[] { 4, 5 }, PropertyHelper.GetArrayValue(s, "Numbers"));
            // A scalar string comes back wrapped as a one-element array. Inner is null in this
            // test, and for it the result is null.
            Assert.Equal(new[] { "both" }, PropertyHelper.GetArrayValue<string>(s, "Name"));
            Assert.Null(PropertyHelper.GetArrayValue<string>(s, "Inner"));
            Assert.Throws<ArgumentException>(() => PropertyHelper.GetProperty(s, "Missing"));
        }

        [Fact]
        public void J3_MethodHelper_InvokesTheOverloadOfTheArgumentTypes()
        {
            var s = new Sample();
            // The wrapper acts on s itself, so a Name set through r is read back through r.
            var r = new ReflectionObject(s);

            Assert.Equal("s:a", MethodHelper.Invoke(s, "Echo", "a"));
            Assert.Equal("i:2", MethodHelper.Invoke<string>(s, "Echo", 1));
            // Passing a Type instead of an instance calls the static Twice: 4 * 2 = 8.
            Assert.Equal(8, MethodHelper.Invoke<int>(typeof(Sample), "Twice", 4));
            // A null argument has no runtime type, so the explicit Type array picks Echo(string);
            // "s:" + null gives "s:".
            Assert.Equal("s:", MethodHelper.Invoke(s, "Echo", new object[] { null }, new Type[] { typeof(string) }));
            Assert.Throws<ArgumentException>(() => MethodHelper.Invoke(s, "Missing", 1));

            r.SetProperty("Name", "via object");
            Assert.Equal("via object", r.GetProperty<string>("Name"));
            // The 5 is boxed as an int, which selects Echo(int): "i:" + 6.
            Assert.Equal("i:6", r.InvokeMethod<string>("Echo", 5));
            Assert.Throws<ArgumentNullException>(() => new ReflectionObject(null));
        }

        [Fact]
        public void J4_TestAll_WritesPropertiesAndMethodResults()
        {
            var s = new Inner { Name = "shown" };
            var output = new StringWriter();
            // The original writer is kept so the finally block can restore it even if a dump
            // throws.
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                // TestAll invokes the object's methods and writes a start line and an end line
                // around each call; the get_Name and ToString asserts check for these lines.
                ReflectionHelper.TestAll(s);
                // A date, a null array, list and nullable, and a nested object one level deeper.
                PropertyHelper.TestAllProperty(new Sample { Name = "outer", Inner = new Inner { Name = "nested" } });
                // Passing a Type instead of an instance only has to finish without throwing here.
                PropertyHelper.TestAllProperty(typeof(Sample));
            }
            finally
            {
                Console.SetOut(console);
            }
            string text = output.ToString();

            Assert.Contains("Invoke Method get_Name start", text);
            Assert.Contains("Invoke Method ToString end", text);
            // The indentation shows depth: top-level properties get four spaces and the nested
            // object's properties get eight.
            Assert.Contains("    Name:shown", text);
            Assert.Contains("    Name:outer", text);
            Assert.Contains("        Name:nested", text);
        }
    }
}
