/*
 * Tests the value conversion helpers. DBTypeHelper turns database values, DBNull and null
 * included, into typed results or given defaults; TypeHelper parses text into nullable types,
 * where the Get methods throw on bad input and the TryGet methods return null.
 */
using System;
using System.Reflection;
using Xunit;

namespace BraraVik.Tests
{
    public class ValueTests
    {
        [Fact]
        public void J1_DBTypeHelper_DefaultsAndConversions()
        {
            Assert.Equal(5, DBTypeHelper.GetInt32(DBNull.Value, 5));
            Assert.Null(DBTypeHelper.GetInt32(null));
            // A long converts to an int, "12.5" to a decimal and 1 to true.
            Assert.Equal(7, DBTypeHelper.GetInt32(7L));
            Assert.Equal("x", DBTypeHelper.GetString(DBNull.Value, "x"));
            Assert.Equal("d", DBTypeHelper.GetString("", "d"));
            Assert.Equal(true, DBTypeHelper.GetBoolean(1));
            Assert.Equal(12.5m, DBTypeHelper.GetDecimal("12.5"));
            Guid g = Guid.NewGuid();
            Assert.Equal(g, DBTypeHelper.GetGuid(g));
            Assert.Null(DBTypeHelper.GetGuid(DBNull.Value));
            // Only a Guid value is accepted; its string form throws instead of being parsed.
            Assert.Throws<InvalidCastException>(() => DBTypeHelper.GetGuid(g.ToString()));
        }

        [Fact]
        public void J2_TypeHelper_GetAndTryGet()
        {
            Assert.Equal(12, TypeHelper.GetInt("12"));
            // "" and "undefined" both give null rather than an error.
            Assert.Null(TypeHelper.GetInt(""));
            Assert.Null(TypeHelper.GetInt("undefined"));
            Assert.Null(TypeHelper.TryGetInt("x"));
            // Unparseable text comes out as TargetInvocationException, the wrapper for exceptions
            // thrown by methods invoked through reflection.
            Assert.Throws<TargetInvocationException>(() => TypeHelper.GetInt("x"));
            Assert.Equal(5, TypeHelper.TryGetInt((object)5L));
            // For a boxed long, TryGetInt converts it to 5, while GetInt throws
            // InvalidCastException.
            Assert.Throws<InvalidCastException>(() => TypeHelper.GetInt((object)5L));
            Assert.Null(TypeHelper.GetInt(DBNull.Value));
            DateTime? date = new DateTime(2026, 12, 14, 8, 5, 0);
            Assert.Equal("2026-12-14", TypeHelper.GetString(date, "yyyy-MM-dd"));
            Assert.Equal("08:05", TypeHelper.TryGetString(date, "HH:mm"));
            // A null DateTime? formats to "" in both variants.
            Assert.Equal("", TypeHelper.GetString((DateTime?)null, "yyyy-MM-dd"));
            Assert.Equal("", TypeHelper.TryGetString((DateTime?)null, "yyyy-MM-dd"));
        }

        [Fact]
        public void J2_TypeHelper_GetValueAndGetArr()
        {
            // The second argument names the target type. "Nullable`1" plus the full name of int?
            // parses to 5, and lowercase "int64" is accepted. "Single" throws a plain Exception,
            // the exact type that Assert.Throws requires.
            Assert.Equal(5, TypeHelper.GetValue("5", "Nullable`1", typeof(int?).FullName));
            Assert.Equal(7L, TypeHelper.GetValue("7", "int64", null));
            Assert.Equal("s", TypeHelper.GetValue("s", "String", null));
            Assert.Throws<Exception>(() => TypeHelper.GetValue("5", "Single", null));
            // Elements that are unparseable or empty are skipped.
            Assert.Equal(new[] { 1, 3 }, TypeHelper.GetArr<int>("1,x,3"));
            Assert.Equal(new[] { 1, 3 }, TypeHelper.GetArr<int>("1,,3"));
        }
    }
}
