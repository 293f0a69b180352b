// Stand-in for the game's login and game server: an HTTP listener on loopback that takes each command
// at {base}/{CommandName} as ServerService posts it (the command's JsonFx JSON as UTF-8) and answers
// with its …Result as JSON. Accounts and their uploaded data live in memory; nothing is canned.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using JsonFx.Json;
using OBRERIX.CW.SharedLibrary;
using LoginType = OBRERIX.CW.SharedLibrary.AccountData.LoginType;
using ReaultCode = OBRERIX.CW.SharedLibrary.Result.ReaultCode;

public sealed class GameServer : IDisposable
{
    private const string Namespace = "OBRERIX.CW.SharedLibrary.";
    private const BindingFlags InstanceFields = BindingFlags.Public | BindingFlags.Instance;

    private sealed class Account
    {
        public string Puid;
        public string UnityAccount;
        public string Token;
        public bool HaveSaveData;
        // Update command name (e.g. "UpdateBackpack") -> payload field name -> value the game sent.
        public readonly Dictionary<string, Dictionary<string, object>> Store = new Dictionary<string, Dictionary<string, object>>();
    }

    // Where a Load… (or ActorLogin) result field takes its value from: an Update… command's field.
    private sealed class Source
    {
        public string Command;
        public FieldInfo Field;
    }

    private static readonly Assembly GameAssembly = typeof(Command).Assembly;

    private readonly HttpListener _listener = new HttpListener();
    private readonly object _lock = new object();
    private readonly Dictionary<string, Account> _byLogin = new Dictionary<string, Account>();
    private readonly Dictionary<string, Account> _byToken = new Dictionary<string, Account>();
    private readonly Dictionary<FieldInfo, Source> _sources = new Dictionary<FieldInfo, Source>();
    private int _accountCount;
    private Thread _thread;

    public GameServer(string prefix = "http://localhost:12475/")
    {
        Prefix = prefix;
        _listener.Prefixes.Add(prefix);
    }

    public string Prefix { get; }

    public void Start()
    {
        _listener.Start();
        _thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
        _thread.Start();
    }

    public void Dispose()
    {
        try
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }
        catch (ObjectDisposedException)
        {
        }
        if (_thread != null && _thread != Thread.CurrentThread)
        {
            _thread.Join(2000);
        }
    }

    private void Listen()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.GetContext();
            }
            catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                return; // stopped
            }
            ThreadPool.QueueUserWorkItem(_ => Serve(context));
        }
    }

    private void Serve(HttpListenerContext context)
    {
        try
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            // The server's own base address, as the client reached it: the request URL less "/{CommandName}".
            string requestUrl = context.Request.Url.GetLeftPart(UriPartial.Path).TrimEnd('/');
            string baseUrl = requestUrl.Substring(0, requestUrl.Length - name.Length).TrimEnd('/');

            byte[] reply = Encoding.UTF8.GetBytes(JsonWriter.Serialize(Handle(name, body, baseUrl)));
            context.Response.StatusCode = 200;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.OutputStream.Close();
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("GameServer: " + ex);
            try
            {
                context.Response.Abort();
            }
            catch (Exception)
            {
            }
        }
    }

    private Result Handle(string name, string body, string baseUrl)
    {
        Type commandType = GameAssembly.GetType(Namespace + name + Command.CommandSuffixString);
        Type resultType = GameAssembly.GetType(Namespace + name + Result.ResultSuffixString);
        if (name.Length == 0 || commandType == null || resultType == null || commandType.IsAbstract
            || !typeof(Command).IsAssignableFrom(commandType) || !typeof(Result).IsAssignableFrom(resultType))
        {
            return new Result { ResultValue = ReaultCode.Error_InvalidCommand };
        }
        var result = (Result)Activator.CreateInstance(resultType);
        Command command = null;
        try
        {
            command = new JsonReader(body).Deserialize(commandType) as Command;
        }
        catch (Exception)
        {
        }
        if (command == null)
        {
            result.ResultValue = ReaultCode.Error_InvalidParameter;
            return result;
        }
        lock (_lock)
        {
            result.ResultValue = Run(name, command, result, baseUrl);
        }
        return result;
    }

    private ReaultCode Run(string name, Command command, Result result, string baseUrl)
    {
        var login = command as AccountLoginCommand;
        if (login != null)
        {
            return Login(login, (AccountLoginResult)result, baseUrl);
        }

        // Every other command carries the token from AccountLogin (GameServerCommand.Token, UploadFinishCommand.Token).
        FieldInfo tokenField = command.GetType().GetField("Token", InstanceFields);
        string token = tokenField == null ? null : tokenField.GetValue(command) as string;
        Account account;
        if (token == null || !_byToken.TryGetValue(token, out account))
        {
            return ReaultCode.Error_InvalidToken;
        }

        if (command is BindAccountCommand)
        {
            var bind = (BindAccountCommand)command;
            return Bind(LoginKey(bind.LoginType, bind.Account), account);
        }
        if (command is UploadFinishCommand)
        {
            account.HaveSaveData = true;
            return ReaultCode.Success;
        }
        if (name.StartsWith("Update", StringComparison.Ordinal))
        {
            var payload = new Dictionary<string, object>();
            foreach (FieldInfo field in PayloadFields(command.GetType()))
            {
                payload[field.Name] = field.GetValue(command);
            }
            account.Store[name] = payload;
            return ReaultCode.Success;
        }

        // Load… and ActorLogin: each result field from the Update… command that uploaded it.
        foreach (FieldInfo field in ResultFields(result.GetType()))
        {
            Source source = FindSource(name, field);
            Dictionary<string, object> payload;
            object value;
            if (source != null && account.Store.TryGetValue(source.Command, out payload)
                && payload.TryGetValue(source.Field.Name, out value))
            {
                field.SetValue(result, Convert(value, field.FieldType));
            }
        }
        // An account that never uploaded its player data has no save to log in to; the game
        // answers Error_PlayerData by starting fresh data (UIStart/UIPatch.OnLoadServerDataFinish).
        var actor = result as ActorLoginResult;
        if (actor != null && actor.PlayerData == null)
        {
            return ReaultCode.Error_PlayerData;
        }
        return ReaultCode.Success;
    }

    private ReaultCode Login(AccountLoginCommand command, AccountLoginResult result, string baseUrl)
    {
        string key = LoginKey(command.LoginType, command.Account);
        Account account;
        bool created = key == null || !_byLogin.TryGetValue(key, out account);
        if (created)
        {
            account = new Account { Puid = (100000 + ++_accountCount).ToString() };
            // A named game account keeps its name; a platform (or unnamed) login gets a new game account name.
            account.UnityAccount = command.LoginType != LoginType.GooglePlay && !string.IsNullOrEmpty(command.Account)
                ? command.Account
                : Guid.NewGuid().ToString("N");
            _byLogin[LoginKey(LoginType.Normal, account.UnityAccount)] = account;
            if (key != null)
            {
                _byLogin[key] = account;
            }
        }
        else
        {
            account = _byLogin[key];
        }
        account.Token = Guid.NewGuid().ToString("N");
        _byToken[account.Token] = account;

        result.Puid = account.Puid;
        result.Token = account.Token;
        result.NewAccount = created;
        result.IsFirstTime = created;
        result.HaveSaveData = account.HaveSaveData;
        result.UnityAccount = account.UnityAccount;
        result.ServerInformation = new ServerInformation { Url = baseUrl };
        return ReaultCode.Success;
    }

    private ReaultCode Bind(string key, Account account)
    {
        if (key == null)
        {
            return ReaultCode.Error_InvalidParameter;
        }
        Account bound;
        if (_byLogin.TryGetValue(key, out bound) && bound != account)
        {
            return ReaultCode.Error_AccountBinded;
        }
        _byLogin[key] = account;
        return ReaultCode.Success;
    }

    // Normal and SignIn both name the game's own account (SignIn is that name typed in by hand).
    private static string LoginKey(LoginType type, string account)
    {
        if (string.IsNullOrEmpty(account))
        {
            return null;
        }
        return (type == LoginType.GooglePlay ? "GooglePlay|" : "Account|") + account;
    }

    private static IEnumerable<FieldInfo> PayloadFields(Type commandType)
    {
        return commandType.GetFields(InstanceFields).Where(f => f.Name != "SequenceID" && f.Name != "Token");
    }

    private static IEnumerable<FieldInfo> ResultFields(Type resultType)
    {
        return resultType.GetFields(InstanceFields).Where(f => f.DeclaringType != typeof(Result));
    }

    // The Update… command field whose value fits this result field: the same type, or a
    // Dictionary<string, T> for a List<T>. When several fit (the two backpacks), the one whose
    // name matches (LoadBackpack <- UpdateBackpack) wins.
    private Source FindSource(string name, FieldInfo resultField)
    {
        Source source;
        if (_sources.TryGetValue(resultField, out source))
        {
            return source;
        }
        var candidates = new List<Source>();
        foreach (Type type in GameAssembly.GetTypes())
        {
            if (type.IsAbstract || !typeof(Command).IsAssignableFrom(type) || type.Namespace != Namespace.TrimEnd('.')
                || !type.Name.StartsWith("Update", StringComparison.Ordinal) || !type.Name.EndsWith(Command.CommandSuffixString, StringComparison.Ordinal))
            {
                continue;
            }
            string command = type.Name.Substring(0, type.Name.Length - Command.CommandSuffixString.Length);
            foreach (FieldInfo field in PayloadFields(type))
            {
                if (Fits(field.FieldType, resultField.FieldType))
                {
                    candidates.Add(new Source { Command = command, Field = field });
                }
            }
        }
        if (candidates.Count > 1 && name.StartsWith("Load", StringComparison.Ordinal))
        {
            string topic = name.Substring("Load".Length);
            candidates = candidates.Where(c => c.Command.Substring("Update".Length) == topic).ToList();
        }
        source = candidates.Count == 1 ? candidates[0] : null;
        _sources[resultField] = source;
        return source;
    }

    private static bool Fits(Type from, Type to)
    {
        if (from == to)
        {
            return true;
        }
        return to.IsGenericType && to.GetGenericTypeDefinition() == typeof(List<>)
            && from.IsGenericType && from.GetGenericTypeDefinition() == typeof(Dictionary<,>)
            && from.GetGenericArguments()[0] == typeof(string) && from.GetGenericArguments()[1] == to.GetGenericArguments()[0];
    }

    private static object Convert(object value, Type to)
    {
        if (value == null || to.IsInstanceOfType(value))
        {
            return value;
        }
        // Dictionary keyed by list position ("0", "2", "3": gaps where the game skipped an entry) -> list in that order.
        var list = (IList)Activator.CreateInstance(to);
        var entries = new List<DictionaryEntry>();
        foreach (DictionaryEntry entry in (IDictionary)value)
        {
            entries.Add(entry);
        }
        foreach (DictionaryEntry entry in entries.OrderBy(e => int.TryParse((string)e.Key, out int i) ? i : int.MaxValue)
            .ThenBy(e => (string)e.Key, StringComparer.Ordinal))
        {
            list.Add(entry.Value);
        }
        return list;
    }
}
