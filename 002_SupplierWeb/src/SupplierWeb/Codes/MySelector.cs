/*
 * Chooses which Razor Pages handler method runs for a request. SelectHandlers keeps the handlers
 * whose HTTP method and name fit the request, taking the name from the "handler" route value or
 * else from the "handler" query value. Select then ranks the remaining handlers by specificity and
 * returns the single one at the highest level.
 */
using System.Collections.Generic;
using System;
using Microsoft.AspNetCore.Mvc.RazorPages.Infrastructure;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Primitives;
using System.Linq;


namespace SupplierWeb.Codes
{
    public class MySelector : IPageHandlerMethodSelector
    {

        private const string Handler = "handler";
        public HandlerMethodDescriptor Select(PageContext context)
        {
            List<HandlerMethodDescriptor> matching = SelectHandlers(context);

            // When no handler fits, the result is null rather than an exception.
            if (matching == null || matching.Count == 0)
            {
                return null;
            }

            List<HandlerMethodDescriptor> ambiguous = null;
            HandlerMethodDescriptor bestMatch = null;

            // Levels are tried from most to least specific, and the first level that holds any
            // candidate decides the result.
            for (var scoresAt = 2; scoresAt >= 0; scoresAt--)
            {
                for (var i = 0; i < matching.Count; i++)
                {
                    var candidate = matching[i];
                    if (GetScore(candidate) == scoresAt)
                    {
                        if (bestMatch == null)
                        {
                            bestMatch = candidate;
                        }
                        else
                        {
                            if (ambiguous == null)
                            {
                                ambiguous = new List<HandlerMethodDescriptor>();
                                ambiguous.Add(bestMatch);
                            }

                            ambiguous.Add(candidate);
                        }
                    }
                }

                // A tie throws: for GET with handler=save, OnGetSave and OnGetSaveAsync both score
                // 2.
                if (ambiguous != null)
                {
                    throw new InvalidOperationException("more handler");
                }
                else if (bestMatch != null)
                {
                    return bestMatch;
                }
            }

            return null;
        }

        private static List<HandlerMethodDescriptor> SelectHandlers(
            PageContext context)
        {
            var handlers = context.ActionDescriptor.HandlerMethods;
            List<HandlerMethodDescriptor> matching = null;

            // A missing route value converts to an empty string, so the query string can supply
            // the name; only its first value is used.
            var handlerName = Convert.ToString(context.RouteData.Values[Handler]);
            if (string.IsNullOrEmpty(handlerName)
                && context.HttpContext.Request.Query.TryGetValue(
                    Handler,
                    out StringValues queryValues))
            {
                handlerName = queryValues[0];
            }

            for (var i = 0; i < handlers.Count; i++)
            {
                var handler = handlers[i];
                // A handler with no HTTP method matches every verb.
                if (handler.HttpMethod != null
                    && !string.Equals(
                        handler.HttpMethod,
                        context.HttpContext.Request.Method,
                        StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // A named handler needs a case-insensitive name match, so a request without a
                // handler name keeps only unnamed handlers.
                if (handler.Name != null
                    && !handler.Name.Equals(
                        handlerName,
                        StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (matching == null)
                {
                    matching = new List<HandlerMethodDescriptor>();
                }

                matching.Add(handler);
            }

            return matching;
        }
        /// <summary>
        /// For GET ?handler=Export, OnGet scores 1 and OnGetExport scores 2, so OnGetExport wins.
        /// </summary>
        private static int GetScore(HandlerMethodDescriptor descriptor)
        {
            if (descriptor.Name != null)
            {
                return 2;
            }
            else if (descriptor.HttpMethod != null)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

}
