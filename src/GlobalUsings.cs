// The usings that many of the app's files assume without writing them.
global using ReactiveUI;
global using ReactiveUI.Maui;
global using Akavache;
global using System.Reactive.Linq;
global using Stubs.Messaging;
