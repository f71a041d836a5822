/*
 * A console command takes argument strings, writes output by reference, returns bool.
 */
using UnityEngine;

public delegate bool ConsoleCommandExecute(string[] args, ref string output);
