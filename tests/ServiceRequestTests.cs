/*
 * Checks that Service.Request and RequestAsync report a delegate's outcome in a response object. A
 * returned value goes into Response with a null Error, and a thrown exception goes into Error
 * instead of escaping, for both value-returning and void delegates.
 */
using System;
using Xunit;
using Service = Welrora.Windows.Common.Service.Service;

namespace Welrora.Tests
{
    public class ServiceRequestTests
    {
        [Fact]
        public void ResultComesBackInResponseWithNoError()
        {
            var response = Service.Request(() => 42);
            // .Result blocks until the task completes.
            var asyncResponse = Service.RequestAsync(() => "id").Result;

            Assert.Null(response.Error);
            Assert.Equal(42, response.Response);
            Assert.Null(asyncResponse.Error);
            Assert.Equal("id", asyncResponse.Response);
            Assert.Null(Service.Request(() => { }).Error);
            Assert.Null(Service.RequestAsync(() => { }).Result.Error);
        }

        [Fact]
        public void ThrownExceptionComesBackAsErrorAndDoesNotEscape()
        {
            var error = new TimeoutException("server not found");

            // The explicit type argument is needed because a body that only throws gives no return
            // type to infer.
            var response = Service.Request<string>(() => { throw error; });
            var asyncResponse = Service.RequestAsync<string>(() => { throw error; }).Result;

            Assert.Same(error, response.Error);
            // On failure, Response keeps the default for string, which is null.
            Assert.Null(response.Response);
            Assert.Same(error, asyncResponse.Error);
            Assert.Same(error, Service.Request(() => { throw error; }).Error);
            Assert.Same(error, Service.RequestAsync(() => { throw error; }).Result.Error);
        }
    }
}
