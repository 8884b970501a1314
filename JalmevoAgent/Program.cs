/*
 * Runs the agent as a web host that answers requests over websockets. Main starts the host through
 * Start and blocks until shutdown; it exits with 1 when another agent already runs. Start
 * registers the services, builds the app and takes the single-instance lock, and only then maps
 * the root path to HandleConnection. Each connection reads one text message, passes it to the
 * processor and sends the reply before it reads the next.
 */
using System;
using System.Net.WebSockets;
using System.Threading.Tasks;
using Helpers.Interfaces.Business;
using JalmevoAgent.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Processor.Interfaces;
using Transport.Interfaces;
using Transport.Interfaces.Details;

namespace JalmevoAgent
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var app = Start(args);
            if (app == null) return 1;
            app.WaitForShutdown();
            return 0;
        }

        /// <summary>
        /// Takes the single-instance lock and starts listening; null when another agent holds the
        /// lock.
        /// </summary>
        public static WebApplication Start(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            AgentServices.Register(builder.Services, builder.Configuration);
            var app = builder.Build();
            // The lock is taken after Build because the locker comes from the built container. On
            // failure the app is disposed, which also disposes the locker the container created.
            if (!app.Services.GetRequiredService<IApplicationLocker>().Lock())
            {
                app.Logger.LogError("Агент уже запущен для этого пользователя. Второй запуск отменён.");
                ((IDisposable)app).Dispose();
                return null;
            }
            app.UseWebSockets();
            // Only the root path is routed to HandleConnection, and UseWebSockets above must come
            // first so that requests there can be upgraded.
            app.Map("/", HandleConnection);
            app.Start();
            app.Logger.LogInformation("Агент слушает: " + string.Join(", ", app.Urls));
            return app;
        }

        /// <summary>
        /// One DI scope per connection; each text message is one request, answered in turn.
        /// </summary>
        private static async Task HandleConnection(HttpContext context)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            // The scope lives as long as the connection. Scoped services such as the crypto
            // callback are therefore shared by all of its requests and disposed when it ends.
            await using var scope = context.RequestServices.GetRequiredService<IServiceScopeFactory>().CreateAsyncScope();
            var connection = new WebSocketHandler(socket);
            // Password handlers from this scope get this connection, so PIN requests reach this
            // same client.
            foreach (var passwordHandler in scope.ServiceProvider.GetServices<IPasswordHandler>())
                passwordHandler.AddHandler(connection);
            var processor = scope.ServiceProvider.GetRequiredService<IProcessor>();
            var serializer = scope.ServiceProvider.GetRequiredService<IJalmevoAgentSerializer>();
            var number = 0;
            while (socket.State == WebSocketState.Open)
            {
                var message = await connection.ReceiveMessage();
                if (message == null) break;
                // Numbered per connection: a trace identifier abc gives abc:1, abc:2 and so on.
                var traceId = $"{context.TraceIdentifier}:{++number}";
                string reply;
                try
                {
                    reply = (await processor.Process(message, traceId)).TextResult;
                }
                catch (Exception ex)
                {
                    // A failing request still gets a reply, the processor's error description
                    // serialized, and the loop goes on.
                    reply = serializer.Serialize(processor.GenerateErrorDesc(ex, traceId));
                }
                await connection.SendMessage(reply);
            }
            // When the client started the close, the close handshake is completed here. A socket
            // in any other state is left as is.
            if (socket.State == WebSocketState.CloseReceived)
                await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, default);
        }
    }
}
