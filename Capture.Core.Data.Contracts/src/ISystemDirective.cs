/*
 * Describes a directive aimed at a target, with action, parameters, status, message and the
 * received flag that GetSystemDirectives filters on.
 */
using System;

namespace Capture.Core.Data.Contracts
{
  public interface ISystemDirective
  {
     int ID { get; set; }
     string Target { get; set; }
     //SystemAction
     string Action { get; set; }
     string Parameters { get; set; }
     string Status { get; set; }
     bool Received { get; set; }
     string Message { get; set; }
  }
}
