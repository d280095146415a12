/*
 * Orders a query by a property named at run time, building the key selector as an expression tree
 * so the query provider can translate it rather than running it in memory.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;

namespace telnorix.Base
{
    public static class IQueryableExtension
    {
        public static IQueryable<T> OrderBy<T>(this IQueryable<T> source, ListSortDirection orderDirection, string ordering, params object[] values)
        {
            Type type = typeof(T);
            PropertyInfo property = type.GetProperty(ordering);

            ParameterExpression parameter = Expression.Parameter(type, "p");
            MemberExpression propertyAccess = Expression.MakeMemberAccess(parameter, property);
            LambdaExpression orderByExp = Expression.Lambda(propertyAccess, parameter);

            // For ordering "Name" descending the call becomes source.OrderByDescending(p =>
            // p.Name); being OrderBy and not ThenBy, it replaces any earlier ordering.
            string commandName = (orderDirection == ListSortDirection.Ascending) ? "OrderBy" : "OrderByDescending";

            MethodCallExpression resultExp =
                Expression.Call(typeof(Queryable), commandName, new Type[] { type, property.PropertyType },
                source.Expression,
                Expression.Quote(orderByExp));

            return source.Provider.CreateQuery<T>(resultExp);
        }
    }
}
